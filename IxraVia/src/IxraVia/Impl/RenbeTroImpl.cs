/*
 * Turns each tracking call into a request frame, sends it on the service pipe and blocks the
 * calling thread until the matching reply arrives or the wait runs out. A single lock serialises
 * the requests, so there is only ever one outstanding request. The pipe's reading thread checks
 * each non-feedback frame against the pending command and method bytes, stores a match and signals
 * the waiting caller. Feedback frames are decoded on that same thread and passed to a copy of the
 * listener list. Every reply starts with a result code, and the boolean calls and Query treat 0 as
 * success.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using FenreRen.Impl;

namespace IxraVia.Impl
{
    /// <summary>
    /// Talks to the tracking service over its named pipe: each call is a binary command answered
    /// by the service, and what the service sends unasked (tracker, gesture layer, camera and
    /// indicator updates, errors) goes to the registered listeners on the pipe's reading thread.
    /// The pipe is opened by the first call and kept until the instance is disposed.
    /// </summary>
    class RenbeTroImpl : RenbeTro, IProtocolListener
    {
        /// <summary>
        /// The local pipe name passed to StartService when the tracking service pipe is opened.
        /// </summary>
        public const string SERVICE_PIPE_NAME = "RenbeTro";

        /// <summary>
        /// Milliseconds a request waits for its reply before the call reports Const.ERR_NO_SERVICE.
        /// </summary>
        private const int REPLY_TIMEOUT = 5000;

        /// <summary>
        /// The multi-screen helper process this program started, shared by every instance.
        /// </summary>
        public static Process mMServiceProcess;

        /// <summary>
        /// A separate client from mMServicePipe, so tracking frames and multi-screen traffic never
        /// share a pipe or a reading thread.
        /// </summary>
        private readonly CNamedPipeClient mServicePipe = new CNamedPipeClient();
        private readonly CNamedPipeClient mMServicePipe = new CNamedPipeClient();
        private readonly List<IRenbeTroListener> mListeners = new List<IRenbeTroListener>();

        /// <summary>
        /// mCmdLock lets only one request at a time set the pending fields below.
        /// </summary>
        private readonly object mCmdLock = new object();
        private readonly ManualResetEvent mReplyEvent = new ManualResetEvent(false);
        /// <summary>
        /// The command and method bytes of the request now waiting. ProcessFeedback, on the reading
        /// thread, compares each reply with them.
        /// </summary>
        private byte mPendingCmd;
        private byte mPendingMethod;
        /// <summary>
        /// Written by the reading thread before it signals mReplyEvent, and read by the requesting
        /// thread after the wait.
        /// </summary>
        private CFenreRenProtocolSwitcher mReply;

        private FenreRenUnityMultiClientServiceImpl mMultiClientService;
        private readonly FenreRenUnityMultiServerService mMultiServerService = new FenreRenUnityMultiServerService();

        public static Process CheckMServiceProcess()
        {
            // A recorded helper process that has exited is forgotten, so callers get null both
            // when none was started and when it has ended.
            if (mMServiceProcess != null && mMServiceProcess.HasExited)
                mMServiceProcess = null;
            return mMServiceProcess;
        }

        public string GetSessionID()
        {
            // The id of the current process, written as decimal text.
            return Process.GetCurrentProcess().Id.ToString();
        }

        /// <summary>
        /// The program's folder, where the helper program is installed beside it.
        /// </summary>
        public string GetServicePath()
        {
            // The trailing separator of the base directory is trimmed, so callers can append a
            // separator and a file name without doubling it.
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// The pipe to the multi-screen helper; FenreRenUnityMultiClientServiceImpl starts it.
        /// </summary>
        public CNamedPipeClient GetNamedPipeClient()
        {
            return mMServicePipe;
        }

        /// <summary>
        /// Sends a built frame to the tracking service and gives the first value of its reply, or
        /// Const.ERR_NO_SERVICE when the service cannot be reached or does not reply.
        /// </summary>
        public int SendCmdData(CmdType cmdType, MethodType method, byte[] protocol)
        {
            CFenreRenProtocolSwitcher reply = Request(cmdType, method, protocol);
            // The first value of the reply is read as a tagged int; if the reply holds another
            // type there, an InvalidDataException is thrown.
            return reply == null ? Const.ERR_NO_SERVICE : reply.getNextInt();
        }

        private CFenreRenProtocolSwitcher Request(CmdType cmdType, MethodType method, byte[] protocol)
        {
            lock (mCmdLock)
            {
                // The pipe is opened on demand: the first request, and any request after the
                // connection drops, reconnects before sending.
                if (!mServicePipe.IsConnected())
                {
                    if (!mServicePipe.StartService(SERVICE_PIPE_NAME))
                        return null;
                    // Registering this instance again after a reconnect is harmless, because the
                    // client keeps each listener only once.
                    mServicePipe.RegisterClientProtocolReceived(this);
                }

                mPendingCmd = (byte)cmdType;
                // For example, OpenCamera sets the pending bytes to 1 (tracker) and 6
                // (open_camera).
                mPendingMethod = (byte)method;
                mReply = null;
                // The pending bytes are set and the event is reset before sending, so a reply that
                // arrives at once is matched and not lost.
                mReplyEvent.Reset();
                // If the send fails, the wait is skipped. If no matching reply arrives within 5000
                // ms, null is returned, which callers report as no service.
                if (!mServicePipe.SendData(protocol) || !mReplyEvent.WaitOne(REPLY_TIMEOUT))
                    return null;
                // The reading thread has already read the command and method bytes of this reply,
                // so the next read is the result code.
                return mReply;
            }
        }

        private static CFenreRenProtocolSwitcher Command(MethodType method)
        {
            // Starts every tracking request with the tracker command byte (1) followed by the
            // method byte.
            return CFenreRenProtocolSwitcher.start((int)CmdType.tracker).aMethod((byte)method);
        }

        private int Send(CFenreRenProtocolSwitcher command)
        {
            byte[] protocol = command.end();
            // The method is read back from byte 1 of the built frame, where Command wrote it, so
            // it matches the frame that is sent.
            return SendCmdData(CmdType.tracker, (MethodType)protocol[1], protocol);
        }

        /// <summary>
        /// Sends a query; the reply is positioned after its result code, or null when the service
        /// failed it or did not answer.
        /// </summary>
        private CFenreRenProtocolSwitcher Query(MethodType method)
        {
            CFenreRenProtocolSwitcher reply = Request(CmdType.tracker, method, Command(method).end());
            // A result code other than 0 also gives null, and the callers then return their
            // defaults: an empty array, false, ERR_NO_SERVICE or "".
            if (reply == null || reply.getNextInt() != 0)
                return null;
            return reply;
        }

        public override int ConnectService(string mobiCertificationKey, string mobiDeveloperKey, String applicationID, string serviceID)
        {
            // The four strings are sent in this order; aStr sends a null one as an empty string.
            return Send(Command(MethodType.connect_service).aStr(mobiCertificationKey).aStr(mobiDeveloperKey).aStr(applicationID).aStr(serviceID));
        }

        public override void DisconnectService()
        {
            Send(Command(MethodType.disconnect_service));
        }

        public override bool IsConnectedService()
        {
            // Only a result of 0 gives true; ERR_NO_SERVICE (-1) and any other code give false.
            return Send(Command(MethodType.is_connected_service)) == 0;
        }

        public override bool CheckAliveService()
        {
            return Send(Command(MethodType.check_alive_service)) == 0;
        }

        public override SFXCameraInfo2[] GetCameraList()
        {
            CFenreRenProtocolSwitcher reply = Query(MethodType.get_camera_list);
            if (reply == null)
                return new SFXCameraInfo2[0];

            // Reply layout after the code: the camera count, then for each camera its index, name,
            // width, height and frame rate, each as a tagged value.
            SFXCameraInfo2[] cameras = new SFXCameraInfo2[reply.getNextInt()];
            for (int i = 0; i < cameras.Length; i++)
            {
                cameras[i].iIndex = reply.getNextInt();
                cameras[i].sName = reply.getNextString();
                cameras[i].stConfig.stFormat.iWidth = reply.getNextInt();
                cameras[i].stConfig.stFormat.iHeight = reply.getNextInt();
                cameras[i].stConfig.dTryFrameRate = reply.getNextInt();
            }
            return cameras;
        }

        public override int OpenCamera()
        {
            // Without an index, camera 0 is opened.
            return OpenCamera(0);
        }

        public override int OpenCamera(int index)
        {
            return Send(Command(MethodType.open_camera).aInt(index));
        }

        public override int CloseCamera()
        {
            return Send(Command(MethodType.close_camera));
        }

        public override int GetLastUsedCamera()
        {
            CFenreRenProtocolSwitcher reply = Query(MethodType.get_last_used_camera);
            return reply == null ? Const.ERR_NO_SERVICE : reply.getNextInt();
        }

        public override int StartHEART()
        {
            return Send(Command(MethodType.start_heart));
        }

        public override int StopHEART()
        {
            return Send(Command(MethodType.stop_heart));
        }

        public override int SetCameraConfig(int width, int height)
        {
            // Without a frame rate, 30 is sent.
            return SetCameraConfig(width, height, 30);
        }

        public override int SetCameraConfig(int width, int height, int frameRate)
        {
            return Send(Command(MethodType.set_camera_config).aInt(width).aInt(height).aInt(frameRate));
        }

        public override bool GetCameraConfig(ref int width, ref int height)
        {
            CFenreRenProtocolSwitcher reply = Query(MethodType.get_camera_config);
            if (reply == null)
                return false;
            width = reply.getNextInt();
            height = reply.getNextInt();
            return true;
        }

        public override bool EnableCameraReceiver(bool enable)
        {
            // The flag is sent as the int 1 or 0.
            return Send(Command(MethodType.enable_camera_receiver).aInt(enable ? 1 : 0)) == 0;
        }

        public override int SetIndicatorFormat(int width, int height, int mode)
        {
            return Send(Command(MethodType.set_indicator_format).aInt(width).aInt(height).aInt(mode));
        }

        public override bool GetIndicatorFormat(ref int width, ref int height, ref int mode)
        {
            CFenreRenProtocolSwitcher reply = Query(MethodType.get_indicator_format);
            if (reply == null)
                return false;
            width = reply.getNextInt();
            height = reply.getNextInt();
            mode = reply.getNextInt();
            return true;
        }

        public override bool EnableIndicatorReceiver(bool enable)
        {
            return Send(Command(MethodType.enable_indicator_receiver).aInt(enable ? 1 : 0)) == 0;
        }

        public override bool EnableGestureLayer(bool gesMonitoring)
        {
            return Send(Command(MethodType.enable_gesture_layer).aInt(gesMonitoring ? 1 : 0)) == 0;
        }

        public override int RegisterGesture(MobiMonitorEvent gesID, string gesParam, int bodySide)
        {
            return Send(Command(MethodType.register_gesture).aInt((int)gesID).aStr(gesParam).aInt(bodySide));
        }

        public override int UnregisterGesture(MobiMonitorEvent gesID, int bodySide)
        {
            return Send(Command(MethodType.unregister_gesture).aInt((int)gesID).aInt(bodySide));
        }

        public override int UnregisterAllGestures(int bodySide)
        {
            return Send(Command(MethodType.unregister_all_gestures).aInt(bodySide));
        }

        public override void RegisterListener(IRenbeTroListener listener)
        {
            lock (mListeners)
            {
                // Null listeners and listeners already in the list are ignored, so each one is
                // called once per event.
                if (listener != null && !mListeners.Contains(listener))
                    mListeners.Add(listener);
            }
        }

        public override void UnregisterListener(IRenbeTroListener listener)
        {
            lock (mListeners)
            {
                mListeners.Remove(listener);
            }
        }

        public override string GetVersionInfo()
        {
            CFenreRenProtocolSwitcher reply = Query(MethodType.get_version_info);
            return reply == null ? "" : reply.getNextString();
        }

        public override FenreRenUnityMultiClientService GetMultiClientServiceInstance()
        {
            // Created on the first call; later calls return the same instance.
            if (mMultiClientService == null)
                mMultiClientService = new FenreRenUnityMultiClientServiceImpl(this);
            return mMultiClientService;
        }

        public override FenreRenUnityMultiServerService GetMultiServerServiceInstance()
        {
            return mMultiServerService;
        }

        /// <summary>
        /// Replies wake the waiting command; feedback frames are read and passed to the listeners.
        /// </summary>
        public bool ProcessFeedback(ref CFenreRenProtocolSwitcher ps)
        {
            byte cmd = ps.getCmd();
            // getCmd and getMethod together leave the reader after the method byte, at the first
            // value.
            byte method = ps.getMethod();
            if (cmd != (byte)CmdType.feedback)
            {
                // A frame that is not the awaited reply, for example a late reply after a timeout,
                // returns false so any further listener can still take it.
                if (cmd != mPendingCmd || method != mPendingMethod)
                    return false;
                // mReply is stored before Set, so the woken caller finds it.
                mReply = ps;
                mReplyEvent.Set();
                return true;
            }

            IRenbeTroListener[] listeners;
            lock (mListeners)
            {
                // A snapshot, so listeners can change the list from inside their callbacks.
                listeners = mListeners.ToArray();
            }

            switch ((MethodType)method)
            {
                case MethodType.tracker_update:
                    {
                        // Layout: a body count, then 30 floats for each body (10 joints of 3
                        // each), then a gesture count with one int per gesture; for example, 2
                        // bodies take 60 floats.
                        MobiBody[] bodies = new MobiBody[ps.getNextInt()];
                        for (int i = 0; i < bodies.Length; i++)
                            bodies[i] = ReadBody(ps);
                        MobiGesture[] gestures = new MobiGesture[ps.getNextInt()];
                        for (int i = 0; i < gestures.Length; i++)
                            gestures[i].gestureCode = ps.getNextInt();
                        foreach (IRenbeTroListener listener in listeners)
                            listener.OnTrackerUpdate(bodies.Length, bodies, gestures);
                        return true;
                    }
                case MethodType.gesture_layer_update:
                    {
                        // For each event, a count of ids comes first, then that many gesture ids.
                        NewLayerGesture[] events = new NewLayerGesture[ps.getNextInt()];
                        for (int i = 0; i < events.Length; i++)
                        {
                            events[i].gesIDNum = ps.getNextInt();
                            events[i].gesID = new MobiMonitorEvent[events[i].gesIDNum];
                            for (int j = 0; j < events[i].gesIDNum; j++)
                                events[i].gesID[j] = (MobiMonitorEvent)ps.getNextInt();
                        }
                        foreach (IRenbeTroListener listener in listeners)
                            listener.OnGestureLayerUpdate(events, events.Length);
                        return true;
                    }
                case MethodType.camera_update:
                case MethodType.indicator_update:
                    {
                        // Camera and indicator updates share one layout: the image bytes, width,
                        // height and a format int. The format goes to bytesPerPixel for camera
                        // updates and to mode for indicator updates, and the size passed on is the
                        // buffer's length.
                        byte[] buffer = ps.getNextBytes();
                        int w = ps.getNextInt();
                        int h = ps.getNextInt();
                        int format = ps.getNextInt();
                        foreach (IRenbeTroListener listener in listeners)
                        {
                            if ((MethodType)method == MethodType.camera_update)
                                listener.OnCameraUpdate(buffer, buffer.Length, w, h, format);
                            else
                                listener.OnIndicatorUpdate(buffer, buffer.Length, w, h, format);
                        }
                        return true;
                    }
                case MethodType.ixravia_error:
                    {
                        int code = ps.getNextInt();
                        foreach (IRenbeTroListener listener in listeners)
                            listener.OnIxraViaError(code);
                        return true;
                    }
            }
            // Feedback with any other method is left unhandled, so the reading thread offers it to
            // the next listener.
            return false;
        }

        /// <summary>
        /// A body is its ten joints, x, y and z each, in the order hip, upBody, shoulderL,
        /// shoulderR, neck, face, elbowL, handL, elbowR, handR.
        /// </summary>
        private static MobiBody ReadBody(CFenreRenProtocolSwitcher ps)
        {
            MobiBody body = new MobiBody();
            body.nodeRoot = ReadNode(ps);
            body.nodeUpBody = ReadNode(ps);
            body.nodeShoulderL = ReadNode(ps);
            body.nodeShoulderR = ReadNode(ps);
            body.nodeNeck = ReadNode(ps);
            body.face = ReadNode(ps);
            body.nodeElbowL = ReadNode(ps);
            body.handL.node = ReadNode(ps);
            body.nodeElbowR = ReadNode(ps);
            body.handR.node = ReadNode(ps);
            return body;
        }

        private static MobiNode ReadNode(CFenreRenProtocolSwitcher ps)
        {
            MobiNode node = new MobiNode();
            // Each coordinate is a tagged float, so a node takes three tag-and-value pairs.
            node.x = ps.getNextFloat();
            node.y = ps.getNextFloat();
            node.z = ps.getNextFloat();
            return node;
        }

        /// <summary>
        /// Text frames are not sent on the tracking service's pipe.
        /// </summary>
        public void OnProtocolReceived(string protocol)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // Both pipes are closed here, including the multi-screen pipe that other code opened.
            mServicePipe.StopService();
            mMServicePipe.StopService();
            base.Dispose(disposing);
        }
    }
}
