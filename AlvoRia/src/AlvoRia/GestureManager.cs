/*
 * Queues gesture IDs for the left and right body and passes them to registered responders on each
 * NotifyResponders call, which Calrevia.Update makes every frame. ReceiveLGesture and
 * ReceiveRGesture append to separate FIFO queues. NotifyResponders drains the left queue into
 * HandleGesture and then the right queue into HandleGesture2 on each active responder. GetInstance
 * returns one shared instance.
 */
using System.Collections;

namespace AlvoRia
{
    internal sealed class GestureManager
    {
        private ArrayList _responders;
        private int _lGestureID;
        private int _rGestureID;
        private ArrayList gestureCache;
        private ArrayList gestureCacheR;
        private bool _actived = true;

        private GestureManager()
        {
            _responders = new ArrayList();
            gestureCache = new ArrayList();
            gestureCacheR = new ArrayList();
        }

        public static GestureManager GetInstance()
        {
            return Nested.instance;
        }

        /// <summary>
        /// Holds the ID being dispatched only while NotifyResponders runs; at any other time it
        /// reads 0.
        /// </summary>
        public int lGestureID
        {
            get { return _lGestureID; }
        }

        public int rGestureID
        {
            get { return _rGestureID; }
        }

        public void Active()
        {
            _actived = true;
        }

        public void Deactive()
        {
            _actived = false;
        }

        public void ReceiveLGesture(int gestureID)
        {
            gestureCache.Add(gestureID);
        }

        public void ReceiveRGesture(int gestureID)
        {
            gestureCacheR.Add(gestureID);
        }

        public void NotifyResponders()
        {
            // When inactive, the IDs are reset but the queues are kept, so gestures received now
            // are dispatched after Active.
            if (!_actived)
            {
                _lGestureID = 0;
                _rGestureID = 0;
                return;
            }
            // Each ID is removed only after every responder has seen it, and Count is checked
            // again each pass, so an ID queued from inside HandleGesture is dispatched in this
            // same call. IDs of zero or below are dequeued without reaching any responder.
            while (gestureCache.Count > 0)
            {
                _lGestureID = (int)gestureCache[0];
                foreach (IGestureResponder responder in _responders)
                {
                    if (_lGestureID > 0 && responder.actived)
                    {
                        responder.HandleGesture(_lGestureID);
                    }
                }
                gestureCache.RemoveAt(0);
            }
            while (gestureCacheR.Count > 0)
            {
                _rGestureID = (int)gestureCacheR[0];
                foreach (IGestureResponder responder in _responders)
                {
                    if (_rGestureID > 0 && responder.actived)
                    {
                        responder.HandleGesture2(_rGestureID);
                    }
                }
                gestureCacheR.RemoveAt(0);
            }
            _lGestureID = 0;
            _rGestureID = 0;
        }

        /// <summary>
        /// Reference comparison leaves only the given responder active; passing an unregistered one
        /// leaves all of them inactive.
        /// </summary>
        public void JustActiveResponder(IGestureResponder responder)
        {
            foreach (IGestureResponder item in _responders)
            {
                item.actived = item == responder;
            }
        }

        public bool ContainsResponder(IGestureResponder value)
        {
            return _responders.Contains(value);
        }

        /// <summary>
        /// Ignores duplicates and returns the count afterward.
        /// </summary>
        public int AddResponder(IGestureResponder value)
        {
            if (!_responders.Contains(value))
            {
                _responders.Add(value);
            }
            return _responders.Count;
        }

        public IGestureResponder RemoveResponder(IGestureResponder value)
        {
            if (_responders.Contains(value))
            {
                _responders.Remove(value);
                return value;
            }
            return null;
        }

        public ArrayList RemoveAllResponders()
        {
            ArrayList removed = (ArrayList)_responders.Clone();
            _responders.Clear();
            return removed;
        }

        private class Nested
        {
            internal static readonly GestureManager instance = new GestureManager();
        }
    }
}
