/*
 * Drives the multi-client service of the RenbeTro singleton, which runs a helper process. The
 * tests cover starting and stopping the helper, the event each command produces, other clients
 * joining and leaving, and listener registration. An Events listener turns each callback into a
 * text line in a queue. The test reads those lines in order with Next, which waits for a line or
 * returns null after its timeout. Dispose uninitializes the service, waits for the helper to exit
 * and releases the singleton, so the next test gets a fresh one.
 */
using System;
using System.Collections.Generic;
using IxraVia;
using IxraVia.Impl;
using Xunit;

namespace Tests
{
    public class MultiClientTests : IDisposable
    {
        private readonly FenreRenUnityMultiClientService service = RenbeTro.GetInstance().GetMultiClientServiceInstance();
        private readonly Events events = new Events();

        public void Dispose()
        {
            // The helper handle is taken before Uninitialize, because afterwards
            // CheckMServiceProcess no longer returns the process.
            System.Diagnostics.Process helper = Helper();
            service.Uninitialize();
            if (helper != null)
                helper.WaitForExit(5000);
            RenbeTro.ReleaseInstance();
        }

        /// <summary>
        /// The running helper as a process object of the test's own, which Uninitialize does not
        /// dispose.
        /// </summary>
        private static System.Diagnostics.Process Helper()
        {
            // GetProcessById returns a separate Process object for the same id. It throws
            // ArgumentException when no process with that id is running, and that case becomes
            // null.
            System.Diagnostics.Process helper = RenbeTroImpl.CheckMServiceProcess();
            try { return helper == null ? null : System.Diagnostics.Process.GetProcessById(helper.Id); }
            catch (ArgumentException) { return null; }
        }

        [Fact]
        public void InitializeStartsTheHelperOnceAndUninitializeStopsIt()
        {
            Assert.True(service.Initialize());
            System.Diagnostics.Process helper = RenbeTroImpl.CheckMServiceProcess();
            Assert.NotNull(helper);
            // A second Initialize succeeds without starting another helper: the same process
            // object comes back.
            Assert.True(service.Initialize());
            Assert.Same(helper, RenbeTroImpl.CheckMServiceProcess());
            // Uses the test's own handle, so WaitForExit still works after Uninitialize.
            helper = Helper();
            Assert.True(service.Uninitialize());
            Assert.True(helper.WaitForExit(5000));
            Assert.Null(RenbeTroImpl.CheckMServiceProcess());
        }

        [Fact]
        public void EachCommandBringsItsEvent()
        {
            service.RegisterListener(events);
            // The same listener is registered twice; the null from Next at the end shows each
            // event still arrives only once.
            service.RegisterListener(events);
            Assert.True(service.Initialize());
            // The client name "alpha" shows up later in the started message and in message ids.
            Assert.True(service.SetMultiServiceParams("", 7790, "alpha", false, 1500, 200, false));
            Assert.True(service.SearchLocalServerIP(7790));
            // The search reports error code 0 and the loopback address.
            Assert.Equal("search 0 127.0.0.1", events.Next());

            Assert.True(service.StartService());
            string started = events.Next();
            // The started text is the init message, then the client name, then an "S-" part, and
            // it ends with the session id.
            Assert.StartsWith("started 0 FenreRen Initialized. alpha;S-", started);
            Assert.EndsWith(";" + service.GetSessionID(), started);

            FXMessage msg = new FXMessage();
            msg.code = "text";
            msg.msg = "hello {there}";
            Assert.True(service.SendMessageToServer(msg));
            // The cid that comes back is the client name, a hyphen and the session id; braces in
            // the text pass through unchanged.
            Assert.Equal("message alpha-" + service.GetSessionID() + " text hello {there}", events.Next());
            Assert.True(service.SendMessageToClient(msg));
            Assert.Equal("message alpha-" + service.GetSessionID() + " text hello {there}", events.Next());
            // A null message is refused and produces no event.
            Assert.False(service.SendMessageToServer(null));
            Assert.False(service.SendMessageToClient(null));

            Assert.True(service.StopService());
            Assert.Equal("stopped 0", events.Next());
            // No further event arrives within 500 ms, so nothing was delivered twice.
            Assert.Null(events.Next(500));
        }

        [Fact]
        public void OtherClientsRegisterUnregisterAndTheServerDisconnects()
        {
            service.RegisterListener(events);
            Assert.True(service.Initialize());
            service.StartService();
            events.Next();

            // A second, separate implementation instance acts as another client on the same
            // machine.
            RenbeTroImpl second = new RenbeTroImpl();
            FenreRenUnityMultiClientService other = second.GetMultiClientServiceInstance();
            Events otherEvents = new Events();
            other.RegisterListener(otherEvents);
            Assert.True(other.Initialize());
            other.StartService();
            // Its client name is empty, so the text after "Initialized. ;" is taken as its
            // session.
            string otherSession = otherEvents.Next().Substring("started 0 FenreRen Initialized. ;".Length);
            // The first client learns of the second with its address and a client total of 2, and
            // later of its leaving with a total of 1.
            Assert.Equal("registered " + otherSession + " 127.0.0.1 2", events.Next());

            other.StopService();
            Assert.Equal("unregistered " + otherSession + " 1", events.Next());
            other.Uninitialize();
            // Uninitializing the other client also makes the first client report a disconnected
            // server.
            Assert.Equal("disconnected", events.Next());
            ((FenreRen.Impl.IProtocolListener)service).OnProtocolReceived("{\"onServerDisconnected\":{}}");
            // Protocol text fed straight into IProtocolListener must raise the same disconnected
            // event.
            Assert.Equal("disconnected", events.Next());
            second.Dispose();
        }

        [Fact]
        public void ASecondListenerKeepsReceivingAfterTheFirstUnregisters()
        {
            Events first = new Events();
            service.RegisterListener(first);
            service.RegisterListener(events);
            Assert.True(service.Initialize());
            // The first listener is unregistered after Initialize but before StartService, so it
            // must get nothing while the second gets the start event.
            service.UnregisterListener(first);
            service.StartService();
            Assert.StartsWith("started 0", events.Next());
            Assert.Null(first.Next(500));
        }
    }

    /// <summary>
    /// Keeps each event a listener receives as a line of text.
    /// </summary>
    public class Events : IFenreRenUnityMultiClientServiceListener
    {
        private readonly Queue<string> received = new Queue<string>();

        /// <summary>
        /// Waits on the queue's monitor in slices of up to 50 ms until a line is queued or timeout
        /// milliseconds (10 s by default) have passed. Returns the oldest line, or null on timeout.
        /// </summary>
        public string Next(int timeout = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeout);
            lock (received)
            {
                while (received.Count == 0 && DateTime.Now < end)
                    System.Threading.Monitor.Wait(received, 50);
                return received.Count > 0 ? received.Dequeue() : null;
            }
        }

        private void Add(string e)
        {
            lock (received)
            {
                received.Enqueue(e);
                // Wakes any Next call waiting on the same lock.
                System.Threading.Monitor.PulseAll(received);
            }
        }

        /// <summary>
        /// Each callback becomes one line: a keyword followed by its arguments, separated by
        /// spaces.
        /// </summary>
        public void OnFinishedServerSearch(int errCode, string ipList) { Add("search " + errCode + " " + ipList); }
        public void OnStartedClientService(int errCode, string message) { Add("started " + errCode + " " + message); }
        public void OnStoppedClientService(int errCode) { Add("stopped " + errCode); }
        public void OnDisconnectedServer() { Add("disconnected"); }
        public void OnRegisteredOtherClient(string sessionID, string clientIP, int totalClient) { Add("registered " + sessionID + " " + clientIP + " " + totalClient); }
        public void OnUnregisteredOtherClient(string sessionID, int totalClient) { Add("unregistered " + sessionID + " " + totalClient); }
        public void OnReceivedMessage(FXMessage msg) { Add("message " + msg.cid + " " + msg.code + " " + msg.msg); }
    }
}
