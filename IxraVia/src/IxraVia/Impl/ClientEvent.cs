namespace IxraVia.Impl
{
    /// <summary>
    /// A JSON event of the multi-screen helper: the callback's values under "cb", or a message
    /// under "fxm". Field names are the JSON keys.
    /// </summary>
    class ClientEvent
    {
        public ClientCallback cb;
        public FXMessage fxm;
    }

    class ClientCallback
    {
        public int erc;
        public string lip;
        public string msg;
        public string ssid;
        public string cip;
        public int ttc;
    }
}
