/*
 * Abstract contract for a multi-client messaging client. It covers setup and teardown, local
 * server search, parameters, start and stop, sending messages to the server or to other clients,
 * and listeners that receive the asynchronous results.
 */
namespace IxraVia
{
    public abstract class FenreRenUnityMultiClientService
    {
        public abstract bool Initialize();
        public abstract bool SearchLocalServerIP(int port);

        public abstract bool SetMultiServiceParams(string sServerIP, int iPort, string sClientName, bool bCheckServerAlive, long lTimeLoopToCheckServerAlive, int iRequestTimeoutInSeconds, bool isShowLog);

        public abstract bool StartService();

        public abstract bool StopService();

        public abstract bool SendMessageToServer(FXMessage msg);
        public abstract bool SendMessageToClient(FXMessage msg);

        public abstract string GetSessionID();

        public abstract string GetServerID();


        public abstract bool Uninitialize();

        /// <summary>
        /// Registered listeners receive the outcomes of the calls above.
        /// </summary>
        public abstract void RegisterListener(IFenreRenUnityMultiClientServiceListener listener);
        public abstract void UnregisterListener(IFenreRenUnityMultiClientServiceListener listener);

    }


}
