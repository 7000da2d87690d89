namespace IxraVia
{
    /// <summary>
    /// A message between the clients of the multi-screen service: the sender's id, a code and the
    /// text. Field names are the JSON keys.
    /// </summary>
    public class FXMessage
    {
        public string cid;
        public string code;
        public string msg;
    }
}
