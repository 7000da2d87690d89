namespace FenreRen.Impl
{
    /// <summary>
    /// Receives what comes back on a pipe: binary frames through ProcessFeedback, which returns
    /// whether it handled the frame, and text frames through OnProtocolReceived.
    /// </summary>
    public interface IProtocolListener
    {
        bool ProcessFeedback(ref CFenreRenProtocolSwitcher ps);

        void OnProtocolReceived(string protocol);
    }
}
