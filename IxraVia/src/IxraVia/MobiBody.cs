using System;

namespace IxraVia
{
    /// <summary>
    /// One tracked body in camera pixels, as OnTrackerUpdate hands it on.
    /// </summary>
    [ Serializable ]
    public struct MobiBody
    {
        public MobiNode nodeRoot;
        public MobiNode nodeUpBody;
        public MobiNode nodeShoulderL;
        public MobiNode nodeShoulderR;
        public MobiNode nodeNeck;
        public MobiNode face;
        public MobiNode nodeElbowL;
        public MobiNode nodeElbowR;
        public MobiHand handL;
        public MobiHand handR;
    }
}
