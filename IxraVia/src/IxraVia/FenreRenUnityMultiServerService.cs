namespace IxraVia
{
    /// <summary>
    /// The server side of the multi-screen service; nothing calls a member of it yet.
    /// </summary>
    public class FenreRenUnityMultiServerService
    {
    }
}
