/*
 * Declares an abstract API for connecting to a service, opening and configuring a camera, enabling
 * camera and indicator receivers, and registering gestures and listeners. It also holds one shared
 * concrete instance behind a static accessor. Callers get that object through GetInstance, which
 * builds a RenbeTroImpl, and give it up through ReleaseInstance, which disposes it. Explicit
 * disposal and finalization both go through Dispose(bool), which clears the static reference.
 */
using System;
using IxraVia.Impl;

namespace IxraVia
{
    public abstract class RenbeTro : IDisposable
    {
        public const int MAX_GESTURES_NUMBER = 5;
        public const int MAX_TRACKING_BODY_NUMBER = 2;

        public const string MSCREEN_SERVICE_EXE_NAME = "CalreviaDHMService";
        /// <summary>
        /// Evaluates to "CalreviaDHMService.exe".
        /// </summary>
        public const string MSCREEN_SERVICE_EXE = MSCREEN_SERVICE_EXE_NAME + ".exe";

        /// <summary>
        /// The single shared object; it is null until GetInstance runs, and null again after
        /// ReleaseInstance or after any instance is disposed or finalized.
        /// </summary>
        private static RenbeTro theInstance = null;

        public abstract int ConnectService(string mobiCertificationKey, string mobiDeveloperKey, String applicationID, string serviceID);

        public abstract void DisconnectService();

        public abstract bool IsConnectedService();

        public abstract bool CheckAliveService();

        public abstract SFXCameraInfo2[] GetCameraList();

        public abstract int OpenCamera();

        public abstract int OpenCamera(int index);

        public abstract int CloseCamera();

        public abstract int GetLastUsedCamera();

        public abstract int StartHEART();

        public abstract int StopHEART();

        public abstract int SetCameraConfig(int width, int height);

        public abstract int SetCameraConfig(int width, int height, int frameRate);

        public abstract bool GetCameraConfig(ref int width, ref int height);

        public abstract bool EnableCameraReceiver(bool enable);

        public abstract int SetIndicatorFormat(int width, int height, int mode);

        public abstract bool GetIndicatorFormat(ref int width, ref int height, ref int mode);

        public abstract bool EnableIndicatorReceiver(bool enable);

        public abstract bool EnableGestureLayer(bool gesMonitoring);

        public abstract int RegisterGesture(MobiMonitorEvent gesID, string gesParam, int bodySide);

        public abstract int UnregisterGesture(MobiMonitorEvent gesID, int bodySide);

        public abstract int UnregisterAllGestures(int bodySide);

        public abstract void RegisterListener(IRenbeTroListener listener);

        public abstract void UnregisterListener(IRenbeTroListener listener);

        public abstract string GetVersionInfo();

        public abstract FenreRenUnityMultiClientService GetMultiClientServiceInstance ();

		public abstract FenreRenUnityMultiServerService GetMultiServerServiceInstance ();


        /// <summary>
        /// Lazily creates the shared RenbeTroImpl on first use or after ReleaseInstance; later
        /// calls return that same object.
        /// </summary>
        public static RenbeTro GetInstance()
        {
            if (theInstance == null)
            {
                theInstance = new RenbeTroImpl();
            }
            return theInstance;
        }

        public static void ReleaseInstance()
        {
            if (theInstance != null)
            {
                // The object is disposed before the reference is dropped, so a later GetInstance
                // creates a fresh object instead of returning a disposed one.
                theInstance.Dispose();
                theInstance = null;
            }
        }

        ~RenbeTro()
        {
            // The finalizer passes false so an override can tell finalization apart from an
            // explicit Dispose call; in this base class both paths only clear the shared
            // reference.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization stops a later finalizer run from calling Dispose(false),
            // which would null theInstance again and could discard a newer instance created after
            // this one was disposed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clears the shared reference whichever instance is disposed or finalized, so GetInstance
        /// afterwards builds a new RenbeTroImpl.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            theInstance = null;
        }
    }
}
