/*
 * Receives pose frames for the left body in four input formats, stores them in a shared IBodyData
 * and hands each new frame to registered detectors. Every Receive method overwrites the ten
 * joints, sets the right body to null and raises the left updated flag. NotifyDetectors, called
 * once per frame by Calrevia.Update, delivers the frame to active detectors and clears the flags,
 * so each frame is delivered at most once. Detectors are kept in an ArrayList without duplicates,
 * and GetInstance returns a single shared instance.
 */
using System.Collections;
using UnityEngine;

namespace AlvoRia
{
    internal sealed class BodyDataManager
    {
        private ArrayList _detectors;
        private IBodyData _lBodyData;
        private IBodyData _rBodyData;
        /// <summary>
        /// _lBodyDataUpdated is raised by each Receive method, and both flags are cleared at the
        /// end of an active NotifyDetectors.
        /// </summary>
        private bool _lBodyDataUpdated;
        private bool _rBodyDataUpdated;
        private GestureManager _gestureManager;
        /// <summary>
        /// While this is false, NotifyDetectors returns early without clearing the flags, so a
        /// frame received in the meantime is delivered after Active.
        /// </summary>
        private bool _actived = true;
        /// <summary>
        /// Scale used only by ReceiveBodyData2. No member changes it from 1, so that path passes
        /// values through unchanged.
        /// </summary>
        private float simulateRatio = 1f;

        private BodyDataManager()
        {
            _detectors = new ArrayList();
            _lBodyData = new BodyData();
            _rBodyData = new BodyData();
            // Both managers are singletons, so this links to the same gesture queue that Calrevia
            // drains.
            _gestureManager = GestureManager.GetInstance();
        }

        public IBodyData lBodyData
        {
            get { return _lBodyData; }
        }

        public IBodyData rBodyData
        {
            get { return _rBodyData; }
        }

        public static BodyDataManager GetInstance()
        {
            return Nested.instance;
        }

        public void Active()
        {
            _actived = true;
        }

        public void Deactive()
        {
            _actived = false;
        }

        /// <summary>
        /// Routes a gesture into GestureManager's left queue, and the next NotifyResponders hands
        /// it to responders.
        /// </summary>
        public void setGestureId(int gestureId)
        {
            _gestureManager.ReceiveLGesture(gestureId);
        }

        /// <summary>
        /// Maps tracker coordinates to screen space: x = width - x * ratioX mirrors horizontally,
        /// while y = y * ratioY only scales. With a width of 640 and a ratio of 2, a raw point
        /// (100, 50) becomes (440, 100).
        /// </summary>
        public void ReceiveBodyDataS(IxraVia.MobiBody body)
        {
            _lBodyData.hip = new Vector2(TAGlobal.g_CameraResolutionWidth - body.nodeRoot.x * TAGlobal.g_CameraRatio_X, body.nodeRoot.y * TAGlobal.g_CameraRatio_Y);
            _lBodyData.upBody = new Vector2(TAGlobal.g_CameraResolutionWidth - body.nodeUpBody.x * TAGlobal.g_CameraRatio_X, body.nodeUpBody.y * TAGlobal.g_CameraRatio_Y);
            _lBodyData.shoulderL = new Vector2(TAGlobal.g_CameraResolutionWidth - body.nodeShoulderL.x * TAGlobal.g_CameraRatio_X, body.nodeShoulderL.y * TAGlobal.g_CameraRatio_Y);
            _lBodyData.shoulderR = new Vector2(TAGlobal.g_CameraResolutionWidth - body.nodeShoulderR.x * TAGlobal.g_CameraRatio_X, body.nodeShoulderR.y * TAGlobal.g_CameraRatio_Y);
            _lBodyData.neck = new Vector2(TAGlobal.g_CameraResolutionWidth - body.nodeNeck.x * TAGlobal.g_CameraRatio_X, body.nodeNeck.y * TAGlobal.g_CameraRatio_Y);
            _lBodyData.face = new Vector2(TAGlobal.g_CameraResolutionWidth - body.face.x * TAGlobal.g_CameraRatio_X, body.face.y * TAGlobal.g_CameraRatio_Y);
            _lBodyData.elbowL = new Vector2(TAGlobal.g_CameraResolutionWidth - body.nodeElbowL.x * TAGlobal.g_CameraRatio_X, body.nodeElbowL.y * TAGlobal.g_CameraRatio_Y);
            _lBodyData.handL = new Vector2(TAGlobal.g_CameraResolutionWidth - body.handL.node.x * TAGlobal.g_CameraRatio_X, body.handL.node.y * TAGlobal.g_CameraRatio_Y);
            _lBodyData.elbowR = new Vector2(TAGlobal.g_CameraResolutionWidth - body.nodeElbowR.x * TAGlobal.g_CameraRatio_X, body.nodeElbowR.y * TAGlobal.g_CameraRatio_Y);
            _lBodyData.handR = new Vector2(TAGlobal.g_CameraResolutionWidth - body.handR.node.x * TAGlobal.g_CameraRatio_X, body.handR.node.y * TAGlobal.g_CameraRatio_Y);
            // Only a left body arrives on these paths. _rBodyDataUpdated is cleared at the same
            // time, so NotifyDetectors does not pass the null right body to Detect2.
            _rBodyData = null;
            _lBodyDataUpdated = true;
            _rBodyDataUpdated = false;
        }

        /// <summary>
        /// Expects at least 20 integer strings, an x then a y for hip, upBody, shoulderL,
        /// shoulderR, neck, face, elbowL, handL, elbowR and handR; extra entries are ignored. A bad
        /// or missing entry makes int.Parse or the indexer throw partway, which leaves the earlier
        /// joints overwritten and the flags untouched.
        /// </summary>
        public void ReceiveBodyDataStr(string[] values)
        {
            int index = 0;
            _lBodyData.hip = new Vector2(TAGlobal.g_CameraResolutionWidth - int.Parse(values[index++]) * TAGlobal.g_CameraRatio_X, int.Parse(values[index++]) * TAGlobal.g_CameraRatio_Y);
            _lBodyData.upBody = new Vector2(TAGlobal.g_CameraResolutionWidth - int.Parse(values[index++]) * TAGlobal.g_CameraRatio_X, int.Parse(values[index++]) * TAGlobal.g_CameraRatio_Y);
            _lBodyData.shoulderL = new Vector2(TAGlobal.g_CameraResolutionWidth - int.Parse(values[index++]) * TAGlobal.g_CameraRatio_X, int.Parse(values[index++]) * TAGlobal.g_CameraRatio_Y);
            _lBodyData.shoulderR = new Vector2(TAGlobal.g_CameraResolutionWidth - int.Parse(values[index++]) * TAGlobal.g_CameraRatio_X, int.Parse(values[index++]) * TAGlobal.g_CameraRatio_Y);
            _lBodyData.neck = new Vector2(TAGlobal.g_CameraResolutionWidth - int.Parse(values[index++]) * TAGlobal.g_CameraRatio_X, int.Parse(values[index++]) * TAGlobal.g_CameraRatio_Y);
            _lBodyData.face = new Vector2(TAGlobal.g_CameraResolutionWidth - int.Parse(values[index++]) * TAGlobal.g_CameraRatio_X, int.Parse(values[index++]) * TAGlobal.g_CameraRatio_Y);
            _lBodyData.elbowL = new Vector2(TAGlobal.g_CameraResolutionWidth - int.Parse(values[index++]) * TAGlobal.g_CameraRatio_X, int.Parse(values[index++]) * TAGlobal.g_CameraRatio_Y);
            _lBodyData.handL = new Vector2(TAGlobal.g_CameraResolutionWidth - int.Parse(values[index++]) * TAGlobal.g_CameraRatio_X, int.Parse(values[index++]) * TAGlobal.g_CameraRatio_Y);
            _lBodyData.elbowR = new Vector2(TAGlobal.g_CameraResolutionWidth - int.Parse(values[index++]) * TAGlobal.g_CameraRatio_X, int.Parse(values[index++]) * TAGlobal.g_CameraRatio_Y);
            _lBodyData.handR = new Vector2(TAGlobal.g_CameraResolutionWidth - int.Parse(values[index++]) * TAGlobal.g_CameraRatio_X, int.Parse(values[index++]) * TAGlobal.g_CameraRatio_Y);
            _rBodyData = null;
            _lBodyDataUpdated = true;
            _rBodyDataUpdated = false;
        }

        /// <summary>
        /// Reads the same order of 20 values as ReceiveBodyDataStr, but they are already in screen
        /// space: no mirroring, only multiplication by simulateRatio.
        /// </summary>
        public void ReceiveBodyData2(int[] values)
        {
            int index = 0;
            _lBodyData.hip = new Vector2(values[index++] * simulateRatio, values[index++] * simulateRatio);
            _lBodyData.upBody = new Vector2(values[index++] * simulateRatio, values[index++] * simulateRatio);
            _lBodyData.shoulderL = new Vector2(values[index++] * simulateRatio, values[index++] * simulateRatio);
            _lBodyData.shoulderR = new Vector2(values[index++] * simulateRatio, values[index++] * simulateRatio);
            _lBodyData.neck = new Vector2(values[index++] * simulateRatio, values[index++] * simulateRatio);
            _lBodyData.face = new Vector2(values[index++] * simulateRatio, values[index++] * simulateRatio);
            _lBodyData.elbowL = new Vector2(values[index++] * simulateRatio, values[index++] * simulateRatio);
            _lBodyData.handL = new Vector2(values[index++] * simulateRatio, values[index++] * simulateRatio);
            _lBodyData.elbowR = new Vector2(values[index++] * simulateRatio, values[index++] * simulateRatio);
            _lBodyData.handR = new Vector2(values[index++] * simulateRatio, values[index++] * simulateRatio);
            _rBodyData = null;
            _lBodyDataUpdated = true;
            _rBodyDataUpdated = false;
        }

        /// <summary>
        /// Reads 20 bytes in the same joint order: x = (160 - b) * 2 mirrors and doubles, and y = b
        /// * 2. Each byte becomes an int first, so b = 60 gives x = 200, and b = 200 gives x = -80
        /// instead of wrapping.
        /// </summary>
        public void ReceiveBodyData(byte[] bytes)
        {
            int index = 0;
            _lBodyData.hip = new Vector2((160 - bytes[index++]) * 2, bytes[index++] * 2);
            _lBodyData.upBody = new Vector2((160 - bytes[index++]) * 2, bytes[index++] * 2);
            _lBodyData.shoulderL = new Vector2((160 - bytes[index++]) * 2, bytes[index++] * 2);
            _lBodyData.shoulderR = new Vector2((160 - bytes[index++]) * 2, bytes[index++] * 2);
            _lBodyData.neck = new Vector2((160 - bytes[index++]) * 2, bytes[index++] * 2);
            _lBodyData.face = new Vector2((160 - bytes[index++]) * 2, bytes[index++] * 2);
            _lBodyData.elbowL = new Vector2((160 - bytes[index++]) * 2, bytes[index++] * 2);
            _lBodyData.handL = new Vector2((160 - bytes[index++]) * 2, bytes[index++] * 2);
            _lBodyData.elbowR = new Vector2((160 - bytes[index++]) * 2, bytes[index++] * 2);
            _lBodyData.handR = new Vector2((160 - bytes[index++]) * 2, bytes[index++] * 2);
            _rBodyData = null;
            _lBodyDataUpdated = true;
            _rBodyDataUpdated = false;
        }

        public void NotifyDetectors()
        {
            if (!_actived)
            {
                return;
            }
            // Changing _detectors from inside Detect or Detect2 makes the ArrayList enumerator
            // throw, so registration must happen outside notification.
            foreach (IBodyDataDetector detector in _detectors)
            {
                if (_lBodyDataUpdated && detector.actived)
                {
                    detector.Detect(_lBodyData);
                }
                if (_rBodyDataUpdated && detector.actived)
                {
                    detector.Detect2(_rBodyData);
                }
            }
            _lBodyDataUpdated = false;
            _rBodyDataUpdated = false;
        }

        /// <summary>
        /// Makes the given detector the only active one. == compares references, so passing an
        /// unregistered detector deactivates all of them.
        /// </summary>
        public void JustActiveDetector(IBodyDataDetector detector)
        {
            foreach (IBodyDataDetector item in _detectors)
            {
                item.actived = item == detector;
            }
        }

        public bool ContainsDetector(IBodyDataDetector value)
        {
            return _detectors.Contains(value);
        }

        /// <summary>
        /// Ignores duplicates and returns the count either way; for example, adding an already
        /// registered detector to a list of 3 returns 3.
        /// </summary>
        public int AddDetector(IBodyDataDetector value)
        {
            if (!_detectors.Contains(value))
            {
                _detectors.Add(value);
            }
            return _detectors.Count;
        }

        /// <summary>
        /// Returns the removed detector, or null when it was not registered.
        /// </summary>
        public IBodyDataDetector RemoveDetector(IBodyDataDetector value)
        {
            if (_detectors.Contains(value))
            {
                _detectors.Remove(value);
                return value;
            }
            return null;
        }

        /// <summary>
        /// Returns a shallow copy taken before clearing, so the caller still holds every detector
        /// that was removed.
        /// </summary>
        public ArrayList RemoveAllDetectors()
        {
            ArrayList removed = (ArrayList)_detectors.Clone();
            _detectors.Clear();
            return removed;
        }

        /// <summary>
        /// The runtime initializes this static field once, so GetInstance always returns the same
        /// instance.
        /// </summary>
        private class Nested
        {
            internal static readonly BodyDataManager instance = new BodyDataManager();
        }
    }
}
