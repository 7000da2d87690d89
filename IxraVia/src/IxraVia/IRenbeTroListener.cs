namespace IxraVia
{
    /// <summary>
    /// Called on the SDK's reading thread with what the tracking service sends after StartHEART.
    /// </summary>
    public interface IRenbeTroListener
    {
        void OnTrackerUpdate(int bodyNumber, MobiBody[] bodyArr, MobiGesture[] gestureArr);

        void OnGestureLayerUpdate(NewLayerGesture[] gestureEventArr, int bodyNumber);

        /// <summary>
        /// The camera image, its size in bytes, width, height and bytes a pixel.
        /// </summary>
        void OnCameraUpdate(byte[] buffer, int size, int width, int height, int bytesPerPixel);

        void OnIxraViaError(int code);

        /// <summary>
        /// The indicator image in the format set by SetIndicatorFormat: one byte a pixel in the gray
        /// mode (0), four in the colour mode (1).
        /// </summary>
        void OnIndicatorUpdate(byte[] indicatorBuffer, int size, int w, int h, int mode);
    }
}
