namespace FenreRen.Impl
{
    /// <summary>
    /// The first byte of a binary frame: who it is for. A reply carries the command byte of its
    /// request; what the service sends unasked comes as feedback.
    /// </summary>
    public enum CmdType : byte
    {
        tracker = 1,
        feedback = 2,
        multiservice_server = 3,
        multiservice_client = 4
    }
}
