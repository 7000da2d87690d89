/*
 * Client side of a multi-client service run by a separate helper process. Commands go as text
 * protocol through the named pipe client owned by RenbeTroImpl, and each command method returns
 * only whether that send succeeded. Results come back later, either as binary feedback in
 * ProcessFeedback or as JSON text in OnProtocolReceived. Both paths invoke multicast delegates
 * built from the registered listeners. Initialize must run first: it launches the helper if none
 * is running, then starts the pipe service for this session. Registering a listener also hooks
 * this object into the pipe client so that events arrive.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using FenreRen.Impl;
using System.Threading;

namespace IxraVia.Impl
{
    class FenreRenUnityMultiClientServiceImpl : FenreRenUnityMultiClientService, IProtocolListener
    {

        /// <summary>
        /// Set only by the JSON onClientServiceStart event and null until then; the binary start
        /// feedback leaves it unchanged.
        /// </summary>
        private string mSessionID;
        /// <summary>
        /// Non-null only while this instance owns a helper it launched itself; it stays null when
        /// Initialize reuses a running helper, so Uninitialize then kills nothing.
        /// </summary>
        private Process mMServiceProcess;

        private RenbeTroImpl mRenbeTro;

        //list of listeners
        private List<IFenreRenUnityMultiClientServiceListener> m_listenerList;

        /// <summary>
        /// Static scratch slot, shared by all instances, that Register and Unregister set just
        /// before List.Exists, because CheckListener's predicate signature takes only the list
        /// item.
        /// </summary>
        private static IFenreRenUnityMultiClientServiceListener m_listener;

        /// <summary>
        /// Each multicast delegate holds one method per registered listener and is null when none
        /// is registered, which is why every invocation below checks for null first.
        /// </summary>
        OnFinishedServerSearchHandler m_OnFinishedServerSearchHandler;
        OnStartedClientServiceHandler m_OnStartedClientServiceHandler;
        OnStoppedClientServiceHandler m_OnStoppedClientServiceHandler;
        OnDisconnectedServerHandler m_OnDisconnectedServerHandler;
        OnRegisteredOtherClientHandler m_OnRegisteredOtherClientHandler;
        OnUnregisteredOtherClientHandler m_OnUnregisteredOtherClientHandler;
        OnReceivedMessageHandler m_OnReceivedMessageHandler;

        delegate void OnFinishedServerSearchHandler(int errCode, string ipList);
        delegate void OnStartedClientServiceHandler(int errCode, string message);
        delegate void OnStoppedClientServiceHandler(int errCode);
        delegate void OnDisconnectedServerHandler();
        delegate void OnRegisteredOtherClientHandler(string sessionID, string clientIP, int totalClient);
        delegate void OnUnregisteredOtherClientHandler(string sessionID, int totalClient);
        delegate void OnReceivedMessageHandler(FXMessage msg);



        public FenreRenUnityMultiClientServiceImpl(RenbeTroImpl renbeTro)
        {
            mRenbeTro = renbeTro;
            m_listenerList = new List<IFenreRenUnityMultiClientServiceListener>();
        }

        ~FenreRenUnityMultiClientServiceImpl()
        {
            if (mMServiceProcess != null)
            {
            }
        }

        public override bool Initialize()
        {
            // For example, a RenbeTro session "abc" gives "M-abc", which is used both as the
            // helper's command-line argument and as the pipe service name.
            string sessionId = "M-" + mRenbeTro.GetSessionID();

            if (RenbeTroImpl.CheckMServiceProcess() == null)
            {//not initialized yet;
                String sServicePath = mRenbeTro.GetServicePath();
                mMServiceProcess = new Process();

                ProcessStartInfo startinfo = new ProcessStartInfo("cmd");
                // The file name replaces "cmd" from the constructor, so the helper executable is
                // launched directly; the path is joined with a backslash.
                startinfo.FileName = sServicePath + "\\" + RenbeTro.MSCREEN_SERVICE_EXE;
                startinfo.Arguments = sessionId;
                startinfo.WindowStyle = ProcessWindowStyle.Hidden;
                startinfo.CreateNoWindow = true;

                mMServiceProcess.StartInfo = startinfo;

                try
                {
                    mMServiceProcess.Start();

                    // Published on RenbeTroImpl so later CheckMServiceProcess calls find this
                    // process and do not start a second one.
                    RenbeTroImpl.mMServiceProcess = mMServiceProcess;
                }
                catch (Exception)
                {
                    // If the launch throws, nothing is sent on the pipe and the method reports
                    // failure.
                    mMServiceProcess = null;
                    return false;
                }

                // Binary init command that tells the multiservice server the new process's handle
                // and id.
                byte[] protocol = CFenreRenProtocolSwitcher.start((int)CmdType.multiservice_server).aMethod((byte)MethodType.multiservice_init).aInt(mMServiceProcess.Handle.ToInt32()).aInt(mMServiceProcess.Id).end();
                mRenbeTro.SendCmdData(CmdType.multiservice_server, MethodType.multiservice_init, protocol);

                // A fixed one-second pause comes before starting the pipe service for the session.
                Thread.Sleep(1000);

                // Returns the result of sending initMultiServiceClient; the result is false when
                // there is no pipe client or StartService fails.
                if (mRenbeTro.GetNamedPipeClient() != null && mRenbeTro.GetNamedPipeClient().StartService(sessionId))
                {
                    string msg = CFenreRenProtocolSwitcher.start2("msclient_cmd").aStr2("initMultiServiceClient").end2();
                    if (mRenbeTro.GetNamedPipeClient() != null)
                        return mRenbeTro.GetNamedPipeClient().SendProtocol(msg);
                }
            }
            else
            {//Already running
                // Same pipe start and init command as after a fresh launch, but no process is
                // started or recorded.
                if (mRenbeTro.GetNamedPipeClient() != null && mRenbeTro.GetNamedPipeClient().StartService(sessionId))
                {
                    string msg = CFenreRenProtocolSwitcher.start2("msclient_cmd").aStr2("initMultiServiceClient").end2();
                    if (mRenbeTro.GetNamedPipeClient() != null)
                        return mRenbeTro.GetNamedPipeClient().SendProtocol(msg);
                }
            }

            return false;
        }

        /// <summary>
        /// The found addresses arrive later through the onFinishSearchServer or
        /// multiservice_client_search events.
        /// </summary>
        public override bool SearchLocalServerIP(int port)
        {
            string msg = CFenreRenProtocolSwitcher.start2("msclient_cmd").aStr2("searchLocalServerIP").aInt2(port).end2();
            return (mRenbeTro.GetNamedPipeClient() != null) ? mRenbeTro.GetNamedPipeClient().SendProtocol(msg) : false;
        }

        public override bool SetMultiServiceParams(string sServerIP, int iPort, string sClientName, bool bCheckServerAlive, long lTimeLoopToCheckServerAlive, int iRequestTimeoutInSeconds, bool isShowLog)
        {
            ParamClient param = new ParamClient();

            param.sip = sServerIP;
            param.ip = iPort;
            param.cn = sClientName;

            param.csa = bCheckServerAlive;
            param.ttcsa = lTimeLoopToCheckServerAlive;

            param.rtis = iRequestTimeoutInSeconds;
            param.slg = isShowLog;

            // Wrapped as {"param":...}, with ParamClient's short field names carrying the values;
            // the default port, for example, serializes under "ip".
            string sJson = "{\"param\":" + Converter.Serialize(param) + "}";

            string msg = CFenreRenProtocolSwitcher.start2("msclient_cmd").aStr2("setMultiServiceClientParams").aStr2(sJson).end2();
            return (mRenbeTro.GetNamedPipeClient() != null) ? mRenbeTro.GetNamedPipeClient().SendProtocol(msg) : false;
        }

        public override bool StartService()
        {
            string msg = CFenreRenProtocolSwitcher.start2("msclient_cmd").aStr2("startServiceClient").end2();
            return (mRenbeTro.GetNamedPipeClient() != null) ? mRenbeTro.GetNamedPipeClient().SendProtocol(msg) : false;
        }

        public override bool StopService()
        {
            string msg = CFenreRenProtocolSwitcher.start2("msclient_cmd").aStr2("stopServiceClient").end2();
            return (mRenbeTro.GetNamedPipeClient() != null) ? mRenbeTro.GetNamedPipeClient().SendProtocol(msg) : false;
        }

        /// <summary>
        /// A null message returns false without sending; otherwise it goes wrapped as {"fxm":...},
        /// and only the command name differs from SendMessageToClient.
        /// </summary>
        public override bool SendMessageToServer(FXMessage msg)
        {
            if (msg == null)
                return false;

            string fxmJson = Converter.Serialize(msg);

            fxmJson = "{\"fxm\":" + fxmJson + "}";
            string composedMsg = CFenreRenProtocolSwitcher.start2("msclient_cmd").aStr2("clientSendMessageToServer").aStr2(fxmJson).end2();

            return (mRenbeTro.GetNamedPipeClient() != null) ? mRenbeTro.GetNamedPipeClient().SendProtocol(composedMsg) : false;
        }

        public override bool SendMessageToClient(FXMessage msg)
        {
            if (msg == null)
                return false;

            string fxmJson = Converter.Serialize(msg);

            fxmJson = "{\"fxm\":" + fxmJson + "}";
            string composedMsg = CFenreRenProtocolSwitcher.start2("msclient_cmd").aStr2("clientSendMessageToClient").aStr2(fxmJson).end2();

            return (mRenbeTro.GetNamedPipeClient() != null) ? mRenbeTro.GetNamedPipeClient().SendProtocol(composedMsg) : false;
        }

        public override string GetSessionID()
        {
            return mSessionID;
        }

        /// <summary>
        /// Always returns an empty string.
        /// </summary>
        public override string GetServerID()
        {//For future extension
            return "";
        }

        /// <summary>
        /// Sends the uninit command first, then kills the helper only if this instance launched it.
        /// A successful kill makes the result true even if the send failed.
        /// </summary>
        public override bool Uninitialize()
        {
            string msg = CFenreRenProtocolSwitcher.start2("msclient_cmd").aStr2("uninitMultiService").end2();
            bool ret = false;

            if (mRenbeTro.GetNamedPipeClient() != null)
                ret = mRenbeTro.GetNamedPipeClient().SendProtocol(msg);

            if (mMServiceProcess != null)
            {
                try
                {
                    mMServiceProcess.Kill();
                    ret = true;
                }
                catch (Exception)
                {
                }

                // The killed process is no longer the running helper.
                if (RenbeTroImpl.mMServiceProcess == mMServiceProcess)
                    RenbeTroImpl.mMServiceProcess = null;
                // Disposing and clearing the field lets a later Initialize launch a fresh helper.
                mMServiceProcess.Dispose();
                mMServiceProcess = null;
                return ret;
            }

            return ret;
        }

        /// <summary>
        /// Compares each list item with the static m_listener set by the caller; a null listener
        /// never matches.
        /// </summary>
        static private Boolean CheckListener(IFenreRenUnityMultiClientServiceListener listener)
        {
            if (listener != null && m_listener == listener)
                return true;
            return false;
        }

        /// <summary>
        /// A listener already in the list is ignored, so its methods are never added to the
        /// delegates twice.
        /// </summary>
        public override void RegisterListener(IFenreRenUnityMultiClientServiceListener listener)
        {
            m_listener = listener;
            if (m_listenerList.Exists(CheckListener))
                return;
            m_listenerList.Add(listener);

            m_OnFinishedServerSearchHandler += listener.OnFinishedServerSearch;
            m_OnStartedClientServiceHandler += listener.OnStartedClientService;
            m_OnStoppedClientServiceHandler += listener.OnStoppedClientService;
            m_OnDisconnectedServerHandler += listener.OnDisconnectedServer;
            m_OnRegisteredOtherClientHandler += listener.OnRegisteredOtherClient;
            m_OnUnregisteredOtherClientHandler += listener.OnUnregisteredOtherClient;
            m_OnReceivedMessageHandler += listener.OnReceivedMessage;

            if (mRenbeTro.GetNamedPipeClient() != null)
            {
                // This is called for every new listener; the pipe client keeps the service once.
                mRenbeTro.GetNamedPipeClient().RegisterClientProtocolReceived(this);
            }
        }

        /// <summary>
        /// A null or unregistered listener leaves everything unchanged.
        /// </summary>
        public override void UnregisterListener(IFenreRenUnityMultiClientServiceListener listener)
        {
            m_listener = listener;
            if (listener == null)
                return;

            if (m_listenerList.Exists(CheckListener))
            {
                m_OnFinishedServerSearchHandler -= listener.OnFinishedServerSearch;
                m_OnStartedClientServiceHandler -= listener.OnStartedClientService;
                m_OnStoppedClientServiceHandler -= listener.OnStoppedClientService;
                m_OnDisconnectedServerHandler -= listener.OnDisconnectedServer;
                m_OnRegisteredOtherClientHandler -= listener.OnRegisteredOtherClient;
                m_OnUnregisteredOtherClientHandler -= listener.OnUnregisteredOtherClient;
                m_OnReceivedMessageHandler -= listener.OnReceivedMessage;

                // The delegate removals above must match the additions in RegisterListener one for
                // one, so that a removed listener receives no further events.
                m_listenerList.Remove(listener);

                if (m_listenerList.Count == 0 && mRenbeTro.GetNamedPipeClient() != null)
                {
                    // Only the last listener's removal unregisters this service from the pipe.
                    mRenbeTro.GetNamedPipeClient().UnregisterClientProtocolReceived(this);
                }
            }
        }

        /// <summary>
        /// Decodes a binary event whose parameters each follow a type byte. A value is read only
        /// when its type byte matches, so a mismatch leaves the default of 0 or "". Recognized
        /// methods return true even with no listener attached; any other method returns false.
        /// </summary>
        public bool ProcessFeedback(ref CFenreRenProtocolSwitcher ps)
        {
            bool bProcessed = false;

            MethodType method = (MethodType)ps.getMethod();

            int iErrCode = 0;
            byte dataType = 0;

            // Reads an error code, then a message string. Unlike the JSON path, it does not update
            // mSessionID.
            if (method == MethodType.multiservice_client_start)
            {//Call onClientServiceStart
                dataType = ps.getNextParamAsByte();
                if (dataType == (byte)Const.DATA_TYPE.DTINT)
                {
                    iErrCode = ps.getNextParamAsInt();
                }

                dataType = ps.getNextParamAsByte();
                string msg = "";

                if (dataType == (byte)Const.DATA_TYPE.DTSTRING)
                {
                    msg = ps.getNextParamAsString();
                }

                if (m_OnStartedClientServiceHandler != null)
                    m_OnStartedClientServiceHandler(iErrCode, msg);
                bProcessed = true;
            }
            else if (method == MethodType.multiservice_client_stop)
            {//Call onClientServiceStop
                dataType = ps.getNextParamAsByte();
                if (dataType == (byte)Const.DATA_TYPE.DTINT)
                {
                    iErrCode = ps.getNextParamAsInt();
                }

                if (m_OnStoppedClientServiceHandler != null)
                    m_OnStoppedClientServiceHandler(iErrCode);
                bProcessed = true;
            }
            else if (method == MethodType.multiservice_client_search)
            {//Call onFinisheServerSearch
                // An absent or mistyped error code leaves 0, and the address list stays "".
                dataType = ps.getNextParamAsByte();
                if (dataType == (byte)Const.DATA_TYPE.DTINT)
                {
                    iErrCode = ps.getNextParamAsInt();
                }

                dataType = ps.getNextParamAsByte();
                string iplist = "";

                if (dataType == (byte)Const.DATA_TYPE.DTSTRING)
                {
                    iplist = ps.getNextParamAsString();
                }

                if (m_OnFinishedServerSearchHandler != null)
                    m_OnFinishedServerSearchHandler(iErrCode, iplist);
                bProcessed = true;
            }
            else if (method == MethodType.multiservice_client_server_disconnected)
            {//Call onDisconnectedServer
                if (m_OnDisconnectedServerHandler != null)
                    m_OnDisconnectedServerHandler();
                bProcessed = true;
            }
            else if (method == MethodType.multiservice_client_registered_client)
            {//Call onClientRegistered
                string sessionID = "";
                string clientIP = "";
                int total = 0;

                dataType = ps.getNextParamAsByte();
                if (dataType == (byte)Const.DATA_TYPE.DTSTRING)
                {
                    sessionID = ps.getNextParamAsString();
                }

                dataType = ps.getNextParamAsByte();
                if (dataType == (byte)Const.DATA_TYPE.DTSTRING)
                {
                    clientIP = ps.getNextParamAsString();
                }

                dataType = ps.getNextParamAsByte();
                if (dataType == (byte)Const.DATA_TYPE.DTINT)
                {
                    total = ps.getNextParamAsInt();
                }

                if (m_OnRegisteredOtherClientHandler != null)
                    m_OnRegisteredOtherClientHandler(sessionID, clientIP, total);
                bProcessed = true;
            }
            else if (method == MethodType.multiservice_client_unregistered_client)
            {//Call onClientUnregistered
                string sessionID = "";
                int total = 0;

                dataType = ps.getNextParamAsByte();
                if (dataType == (byte)Const.DATA_TYPE.DTSTRING)
                {
                    sessionID = ps.getNextParamAsString();
                }

                dataType = ps.getNextParamAsByte();
                if (dataType == (byte)Const.DATA_TYPE.DTINT)
                {
                    total = ps.getNextParamAsInt();
                }

                if (m_OnUnregisteredOtherClientHandler != null)
                    m_OnUnregisteredOtherClientHandler(sessionID, total);
                bProcessed = true;
            }
            else if ((method == MethodType.multiservice_client_receive_client_message)
                  || (method == MethodType.multiservice_client_receive_server_message))
            {//Call onReceivedMessage
                FXMessage msg = new FXMessage();

                dataType = ps.getNextParamAsByte();
                if (dataType == (byte)Const.DATA_TYPE.DTSTRING)
                {
                    msg.cid = ps.getNextParamAsString();
                }

                dataType = ps.getNextParamAsByte();
                if (dataType == (byte)Const.DATA_TYPE.DTSTRING)
                {
                    msg.code = ps.getNextParamAsString();
                }

                dataType = ps.getNextParamAsByte();
                if (dataType == (byte)Const.DATA_TYPE.DTSTRING)
                {
                    msg.msg = ps.getNextParamAsString();
                }

                if (m_OnReceivedMessageHandler != null)
                    m_OnReceivedMessageHandler(msg);
                bProcessed = true;
            }
            return bProcessed;
        }

        /// <summary>
        /// Handles the JSON text form of events; the event kind is found by substring search in the
        /// text before the first ':', which holds the event's name, not taken from the parsed object.
        /// </summary>
        public void OnProtocolReceived(string protocol)
        {
            // The JSON span runs from the first '{' to the last '}' inclusive. For
            // "{"onClientServiceStop":{"erc":0}}", iPos is 0 and the length is iLastPos + 1, the
            // whole text, while sKind is "{"onClientServiceStop"".
            int iPos = protocol.IndexOf("{");
            int iLastPos = protocol.LastIndexOf("}");
            string sJsonstring = "";
            string sKind = protocol.Split(':')[0];
            // Text containing a brace pair is treated as JSON; "onServerDisconnected" carries no
            // values and is matched with or without braces.
            if (iLastPos > iPos && iPos != -1 && sKind.IndexOf("onServerDisconnected") == -1)
            {
                sJsonstring = protocol.Substring(iPos, (iLastPos - iPos + "}".Length));
                // Escaped quotes are restored before parsing.
                sJsonstring = sJsonstring.Replace("&quot;", "\"");

                ClientEvent clientevent = null;
                // A parse failure leaves clientevent null, and each branch below then skips its
                // listeners.
                try { clientevent = Converter.Deserialize<ClientEvent>(sJsonstring); }
                catch { }
                // The checks are substring matches on sKind; no name tested here is contained in
                // another, so at most one branch runs.
                if (sKind.IndexOf("onFinishSearchServer") != -1)
                { //"{"onFinishSearchServer":{"erc":0,"lip":"192.168.55.1"}}
                    if (m_OnFinishedServerSearchHandler != null && clientevent != null)
                    {
                        m_OnFinishedServerSearchHandler(clientevent.cb.erc, clientevent.cb.lip);
                    }
                }
                else if (sKind.IndexOf("onClientServiceStart") != -1)
                { //"{"onClientServiceStart":{"erc":0,"msg":"FenreRen Initialized. S-B:C+19D"}}
                    if (m_OnStartedClientServiceHandler != null && clientevent != null)
                    {
                        // The session id is the last ';'-separated part of the message. For
                        // example, "init;ok;XYZ" stores "XYZ", and a message without ';' is stored
                        // whole, since Split always returns at least one element.
                        string msg = clientevent.cb.msg;
                        string[] msgArr = msg.Split(';');
                        if (msgArr.Length > 0)
                        {
                            mSessionID = msgArr[msgArr.Length - 1];
                        }
                        m_OnStartedClientServiceHandler(clientevent.cb.erc, msg);
                    }
                }
                else if (sKind.IndexOf("onClientServiceStop") != -1)
                { //"{"onClientServiceStop":{"erc":0}}
                    if (m_OnStoppedClientServiceHandler != null && clientevent != null)
                    {
                        m_OnStoppedClientServiceHandler(clientevent.cb.erc);
                    }
                }
                else if (sKind.IndexOf("onClientRegistered") != -1)
                { //"{"onClientRegistered":{"ssid":"b700f6c6d86a7b02e51fd36f42ac0960","cip":"192.168.3.15","ttc":2}}
                    if (m_OnRegisteredOtherClientHandler != null && clientevent != null)
                    {
                        m_OnRegisteredOtherClientHandler(clientevent.cb.ssid, clientevent.cb.cip, clientevent.cb.ttc);
                    }
                }
                else if (sKind.IndexOf("onClientUnregistered") != -1)
                { //{"onClientUnregistered":{"ssid":"b700f6c6d86a7b02e51fd36f42ac0960","ttc":1}}
                    if (m_OnUnregisteredOtherClientHandler != null && clientevent != null)
                    {
                        m_OnUnregisteredOtherClientHandler(clientevent.cb.ssid, clientevent.cb.ttc);
                    }
                }
                else if (sKind.IndexOf("onCommand") != -1 || sKind.IndexOf("onBroadcastCommand") != -1)
                {
                    //{"onCommand":{"fxm":{"cid":"dummy Sender name-0x6ae","code":"text","msg":"text data from sender"}}}
                    //{"onBroadcastCommand":{"fxm":{"cid":"dummy Sender name-0x168","code":"text","msg":"text data from sender"}}}
                    if (m_OnReceivedMessageHandler != null && clientevent != null && clientevent.fxm != null)
                    {
                        m_OnReceivedMessageHandler(clientevent.fxm);
                    }
                }
            }
            else if (sKind.IndexOf("onServerDisconnected") != -1)
            { //{"onServerDisconnected":{}}
                if (m_OnDisconnectedServerHandler != null)
                {
                    m_OnDisconnectedServerHandler();
                }
            }
        }
    }
}
