/*
 * Runs the RenbeTro SDK against a tracking service started through StandIn.Tracker. The service's
 * arguments set the camera count, and its frames-file lines become the bodies it streams. Start
 * launches the service, then takes the singleton and registers a Recorder that keeps each callback
 * as an Update. Tests drive cameras, the heartbeat, indicator images and gestures, wait with
 * StandIn.WaitFor and check a snapshot. ProtocolTests round-trips the binary and text command
 * formats and the JSON Converter without a service. The assembly runs tests one at a time, since
 * they share the singleton, Host and service processes.
 */
using System;
using System.Collections.Generic;
using FenreRen.Impl;
using IxraVia;
using IxraVia.Impl;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class TrackerTests : IDisposable
    {
        /// <summary>
        /// Ten x;y joint pairs of an upright body; the hip is the first pair, (160,150), and the
        /// right hand the last, (200,140).
        /// </summary>
        private const string BODY = "160;150;160;100;140;100;180;100;160;90;160;60;130;120;120;140;190;120;200;140";

        private StandIn service;
        private RenbeTro renbeTro;
        private readonly Recorder recorder = new Recorder();

        private void Start(string arguments, params string[] frames)
        {
            service = StandIn.Tracker(arguments, frames);
            renbeTro = RenbeTro.GetInstance();
            renbeTro.RegisterListener(recorder);
        }

        public void Dispose()
        {
            RenbeTro.ReleaseInstance();
            // The singleton is released before the service process is ended.
            service.Dispose();
        }

        [Fact]
        public void ConnectServiceIsRefusedWithoutALicenceServer()
        {
            Start("", BODY);
            int result = renbeTro.ConnectService("key", "YOUR_APP_ID", "dancemania", "service");
            // Only 0, 1 and 4007 are ruled out, not one particular error; the service must stay
            // alive.
            Assert.NotEqual(0, result);
            Assert.NotEqual(1, result);
            Assert.NotEqual(4007, result);
            Assert.False(renbeTro.IsConnectedService());
            Assert.True(renbeTro.CheckAliveService());
        }

        [Fact]
        public void CamerasOpenAndKeepTheirConfig()
        {
            Start("--cameras 3", BODY);
            SFXCameraInfo2[] cameras = renbeTro.GetCameraList();
            Assert.Equal(new[] { 0, 1, 2 }, Array.ConvertAll(cameras, c => c.iIndex));
            // Before any camera is used, the last-used camera reads as -1.
            Assert.Equal(-1, renbeTro.GetLastUsedCamera());
            // The heartbeat cannot start before a camera is open, and index 3 is past the three
            // cameras listed.
            Assert.NotEqual(0, renbeTro.StartHEART());
            Assert.NotEqual(0, renbeTro.OpenCamera(3));
            Assert.Equal(0, renbeTro.OpenCamera(2));
            // Opening the already open camera again returns 2004 and keeps it as the last used.
            Assert.Equal(2004, renbeTro.OpenCamera(2));
            Assert.Equal(2, renbeTro.GetLastUsedCamera());

            Assert.Equal(0, renbeTro.SetCameraConfig(640, 480));
            int width = 0, height = 0;
            Assert.True(renbeTro.GetCameraConfig(ref width, ref height));
            Assert.Equal(new[] { 640, 480 }, new[] { width, height });
            Assert.Equal(0, renbeTro.SetIndicatorFormat(80, 60, 0));
            // mode starts at 1, so reading back 0 shows the call wrote it.
            int mode = 1;
            Assert.True(renbeTro.GetIndicatorFormat(ref width, ref height, ref mode));
            Assert.Equal(new[] { 80, 60, 0 }, new[] { width, height, mode });
            Assert.Equal(0, renbeTro.CloseCamera());
            // A second close fails because nothing is open.
            Assert.NotEqual(0, renbeTro.CloseCamera());
        }

        [Fact]
        public void NoCameraListedOnAServiceWithoutCameras()
        {
            Start("--cameras 0", BODY);
            Assert.Empty(renbeTro.GetCameraList());
            Assert.NotEqual(0, renbeTro.OpenCamera(0));
        }

        [Fact]
        public void HeartbeatStreamsTheFramesInOrder()
        {
            // Three frames: BODY, an empty line with no body, and BODY with the hip moved to x
            // 100.
            Start("", BODY, "", BODY.Replace("160;150", "100;150"));
            Assert.Equal(0, renbeTro.OpenCamera(0));
            Assert.Equal(0, renbeTro.SetCameraConfig(640, 480));
            Assert.Equal(0, renbeTro.StartHEART());
            StandIn.WaitFor(() => recorder.Count(r => r.bodies != null) >= 4);
            Assert.Equal(0, renbeTro.StopHEART());

            List<Recorder.Update> updates = recorder.Snapshot().FindAll(r => r.bodies != null);
            // With a 640-wide camera the coordinates double, so BODY's hip x 160 becomes 320; the
            // stream may begin on the first or second update.
            int first = updates.FindIndex(u => u.bodies.Length == 1 && u.bodies[0].nodeRoot.x == 320);
            Assert.InRange(first, 0, 1);
            // The empty line gives an update with no bodies. The next frame gives hip (100,150) →
            // (200,300) and right hand (200,140) → (400,280).
            Assert.Empty(updates[first + 1].bodies);
            MobiBody next = updates[first + 2].bodies[0];
            Assert.Equal(200f, next.nodeRoot.x);
            Assert.Equal(300f, next.nodeRoot.y);
            Assert.Equal(400f, next.handR.node.x);
            Assert.Equal(280f, next.handR.node.y);
        }

        [Fact]
        public void IndicatorImagesHaveTheSizeOfTheirFormat()
        {
            Start("", BODY);
            renbeTro.OpenCamera(0);
            // Images arrive only once the indicator receiver is enabled.
            Assert.True(renbeTro.EnableIndicatorReceiver(true));
            renbeTro.SetIndicatorFormat(160, 120, 0);
            renbeTro.StartHEART();
            StandIn.WaitFor(() => recorder.Count(r => r.image != null) > 0);
            // The format changes while streaming, so the wait looks for an image in mode 1.
            renbeTro.SetIndicatorFormat(80, 60, 1);
            StandIn.WaitFor(() => recorder.Count(r => r.image != null && r.mode == 1) > 0);
            renbeTro.StopHEART();

            List<Recorder.Update> images = recorder.Snapshot().FindAll(r => r.image != null);
            Recorder.Update gray = images.Find(r => r.mode == 0);
            // Mode 0 gives one byte per pixel, 160×120 bytes in all, with at least one pixel at
            // 255.
            Assert.Equal(160 * 120, gray.image.Length);
            Assert.Contains((byte)255, gray.image);
            Recorder.Update colour = images.Find(r => r.mode == 1);
            // Mode 1 gives four bytes per pixel and reports the new size.
            Assert.Equal(80 * 60 * 4, colour.image.Length);
            Assert.Equal(new[] { 80, 60 }, new[] { colour.w, colour.h });
        }

        [Fact]
        public void OnlyRegisteredGesturesReachTheGestureLayer()
        {
            // Each frame carries extras after "|": the first frame lists 60 and 27, the second
            // lists 61.
            Start("", BODY + "|60;27", BODY + "|61");
            renbeTro.OpenCamera(0);
            Assert.True(renbeTro.EnableGestureLayer(true));
            Assert.Equal(0, renbeTro.RegisterGesture(MobiMonitorEvent.MOBIMON_EVT_ATT_MOVE, "", 0));
            Assert.Equal(0, renbeTro.RegisterGesture(MobiMonitorEvent.MOBIMON_EVT_RAISE, "", 0));
            // RAISE is registered and then unregistered, so only ATT_MOVE stays registered.
            Assert.Equal(0, renbeTro.UnregisterGesture(MobiMonitorEvent.MOBIMON_EVT_RAISE, 0));
            renbeTro.StartHEART();
            StandIn.WaitFor(() => recorder.Count(r => r.bodies != null) >= 6);
            renbeTro.StopHEART();

            List<Recorder.Update> updates = recorder.Snapshot();
            // Code 27 shows up in a tracker update's gestures.
            Assert.Contains(updates, r => r.gestures != null && Array.Exists(r.gestures, g => g.gestureCode == 27));
            List<Recorder.Update> layer = updates.FindAll(r => r.layer != null);
            Assert.NotEmpty(layer);
            // Every gesture-layer update's first event lists only ATT_MOVE.
            Assert.All(layer, r => Assert.Equal(new[] { MobiMonitorEvent.MOBIMON_EVT_ATT_MOVE }, r.layer[0].gesID));
        }
    }

    public class ProtocolTests
    {
        [Fact]
        public void ProtocolSwitcherReadsBackWhatItWrote()
        {
            // Builds a binary frame: the command, the method, then typed parameters in order.
            byte[] frame = CFenreRenProtocolSwitcher.start((int)CmdType.multiservice_server).aMethod((byte)MethodType.multiservice_init)
                .aInt(-7).aStr("名字").aFloat(1.5f).aBytes(new byte[] { 9, 8 }).end();
            CFenreRenProtocolSwitcher ps = new CFenreRenProtocolSwitcher(frame);
            Assert.Equal((byte)MethodType.multiservice_init, ps.getMethod());
            // Each ParamAs pair reads a parameter's type byte and its value as two calls;
            // getNextFloat and getNextBytes are read with no separate type call.
            Assert.Equal((byte)Const.DATA_TYPE.DTINT, ps.getNextParamAsByte());
            Assert.Equal(-7, ps.getNextParamAsInt());
            Assert.Equal((byte)Const.DATA_TYPE.DTSTRING, ps.getNextParamAsByte());
            Assert.Equal("名字", ps.getNextParamAsString());
            Assert.Equal(1.5f, ps.getNextFloat());
            Assert.Equal(new byte[] { 9, 8 }, ps.getNextBytes());
            // All parameters have been consumed, and the command can still be read afterwards.
            Assert.False(ps.hasNextParam());
            Assert.Equal((byte)CmdType.multiservice_server, ps.getCmd());
            ps.getMethod();
            Assert.Throws<System.IO.InvalidDataException>(() => ps.getNextString());

            // In the text form, start2 names the command and aStr2 and aInt2 add fields; parse2
            // returns them all as strings, with the int in decimal.
            string text = CFenreRenProtocolSwitcher.start2("msclient_cmd").aStr2("searchLocalServerIP").aInt2(7788).end2();
            Assert.Equal(new[] { "msclient_cmd", "searchLocalServerIP", "7788" }, CFenreRenProtocolSwitcher.parse2(text));
        }

        [Fact]
        public void ConverterWritesFieldsAndReadsNestedEvents()
        {
            ParamClient param = new ParamClient();
            param.sip = "a\"b";
            param.ttcsa = 5000000000L;
            // The quote is escaped, a value past the int range is written in full, and unset
            // fields are written with their default values, such as ip 7788 and rtis 200.
            Assert.Equal("{\"sip\":\"a\\\"b\",\"ip\":7788,\"cn\":\"\",\"csa\":false,\"ttcsa\":5000000000,\"rtis\":200,\"slg\":false}", Converter.Serialize(param));

            // Unknown keys such as "other" are skipped, even when they hold arrays and objects. An
            // absent key such as lip stays null, and \n is decoded.
            ClientEvent e = Converter.Deserialize<ClientEvent>("{\"cb\":{\"erc\":3,\"msg\":\"ok;S-1\",\"ttc\":2,\"other\":[1,{}]},\"fxm\":{\"cid\":\"c\",\"code\":\"text\",\"msg\":\"hi\\n\"}}");
            Assert.Equal(3, e.cb.erc);
            Assert.Equal("ok;S-1", e.cb.msg);
            Assert.Equal(2, e.cb.ttc);
            Assert.Null(e.cb.lip);
            Assert.Equal("hi\n", e.fxm.msg);
            Assert.Equal(new[] { 1, 2 }, Converter.Deserialize<int[]>("[1, 2]"));
            Assert.Equal(new List<string> { "x" }, Converter.Deserialize<List<string>>("[\"x\"]"));
            // A key with no value is rejected with FormatException.
            Assert.Throws<FormatException>(() => Converter.Deserialize<ClientEvent>("{\"cb\":}"));
        }
    }

    /// <summary>
    /// Keeps what the SDK hands a listener, in order.
    /// </summary>
    public class Recorder : IRenbeTroListener
    {
        /// <summary>
        /// Holds one callback's data. Each callback kind fills only its own fields, so tests filter
        /// on the field that is non-null.
        /// </summary>
        public class Update
        {
            public MobiBody[] bodies;
            public MobiGesture[] gestures;
            public NewLayerGesture[] layer;
            public byte[] image;
            public int w, h, mode;
        }

        private readonly List<Update> updates = new List<Update>();

        /// <summary>
        /// Copies the list under the lock, so tests can search it while callbacks keep adding.
        /// </summary>
        public List<Update> Snapshot()
        {
            lock (updates)
                return new List<Update>(updates);
        }

        public int Count(Predicate<Update> match)
        {
            return Snapshot().FindAll(match).Count;
        }

        private void Add(Update update)
        {
            lock (updates)
                updates.Add(update);
        }

        public void OnTrackerUpdate(int bodyNumber, MobiBody[] bodyArr, MobiGesture[] gestureArr)
        {
            Add(new Update { bodies = bodyArr, gestures = gestureArr });
        }

        public void OnGestureLayerUpdate(NewLayerGesture[] gestureEventArr, int bodyNumber)
        {
            Add(new Update { layer = gestureEventArr });
        }

        /// <summary>
        /// Camera frames and errors are not recorded.
        /// </summary>
        public void OnCameraUpdate(byte[] buffer, int size, int width, int height, int bytesPerPixel)
        {
        }

        public void OnIxraViaError(int code)
        {
        }

        /// <summary>
        /// w, h and mode are kept with the buffer because the format can change while streaming.
        /// </summary>
        public void OnIndicatorUpdate(byte[] indicatorBuffer, int size, int w, int h, int mode)
        {
            Add(new Update { image = indicatorBuffer, w = w, h = h, mode = mode });
        }
    }
}
