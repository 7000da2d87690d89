/*
 * Declares the callbacks through which the multi-screen client service reports its search, start
 * and stop results, a lost server, other clients joining or leaving, and messages.
 */
namespace IxraVia
{
    public interface IFenreRenUnityMultiClientServiceListener
    {
        void OnFinishedServerSearch(int errCode, string ipList);

        void OnStartedClientService(int errCode, string message);

        void OnStoppedClientService(int errCode);

        void OnDisconnectedServer();

        void OnRegisteredOtherClient(string sessionID, string clientIP, int totalClient);

        void OnUnregisteredOtherClient(string sessionID, int totalClient);

        void OnReceivedMessage(FXMessage msg);
    }
}
