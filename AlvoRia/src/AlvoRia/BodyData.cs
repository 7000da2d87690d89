/*
 * Holds one tracked body's pose as ten 2D joint positions plus a gesture ID, which callers read
 * and write through the IBodyData properties. A new instance starts in a fixed default pose.
 * CopyFrom overwrites the joints from another IBodyData, so a caller can keep a snapshot of a pose
 * that its source will later overwrite.
 */
using UnityEngine;

namespace AlvoRia
{
    public class BodyData : IBodyData
    {
        private Vector2 _handL;
        private Vector2 _handR;
        private Vector2 _face;
        private Vector2 _hip;
        private Vector2 _neck;
        private Vector2 _shoulderL;
        private Vector2 _shoulderR;
        private Vector2 _elbowL;
        private Vector2 _elbowR;
        private Vector2 _upBody;
        /// <summary>
        /// Stays 0 until set, because neither the constructor nor CopyFrom assigns it.
        /// </summary>
        private int _gestureID;

        /// <summary>
        /// Seeds a neutral pose mirrored about x = 160: the left and right shoulders, elbows and
        /// hands sit at equal distances on either side. For example, the shoulders at 130 and 190
        /// are each 30 away, and the face has a smaller y than the neck.
        /// </summary>
        public BodyData()
        {
            _handL = new Vector2(110f, 210f);
            _handR = new Vector2(210f, 210f);
            _face = new Vector2(160f, 60f);
            _hip = new Vector2(160f, 200f);
            _neck = new Vector2(160f, 110f);
            _shoulderL = new Vector2(130f, 120f);
            _shoulderR = new Vector2(190f, 120f);
            _elbowL = new Vector2(110f, 160f);
            _elbowR = new Vector2(210f, 160f);
            _upBody = new Vector2(160f, 120f);
        }

        /// <summary>
        /// Copies the ten joint positions component by component into this instance's own fields
        /// and leaves gestureID unchanged. Vector2 is a struct, so each read from data yields a
        /// value, and later changes to data do not reach this copy.
        /// </summary>
        public void CopyFrom(IBodyData data)
        {
            _hip.x = data.hip.x;
            _hip.y = data.hip.y;
            _upBody.x = data.upBody.x;
            _upBody.y = data.upBody.y;
            _shoulderL.x = data.shoulderL.x;
            _shoulderL.y = data.shoulderL.y;
            _shoulderR.x = data.shoulderR.x;
            _shoulderR.y = data.shoulderR.y;
            _neck.x = data.neck.x;
            _neck.y = data.neck.y;
            _face.x = data.face.x;
            _face.y = data.face.y;
            _elbowL.x = data.elbowL.x;
            _elbowL.y = data.elbowL.y;
            _handL.x = data.handL.x;
            _handL.y = data.handL.y;
            _elbowR.x = data.elbowR.x;
            _elbowR.y = data.elbowR.y;
            _handR.x = data.handR.x;
            _handR.y = data.handR.y;
        }

        public Vector2 handL
        {
            get { return _handL; }
            set { _handL = value; }
        }

        public Vector2 handR
        {
            get { return _handR; }
            set { _handR = value; }
        }

        public Vector2 face
        {
            get { return _face; }
            set { _face = value; }
        }

        public Vector2 hip
        {
            get { return _hip; }
            set { _hip = value; }
        }

        public Vector2 neck
        {
            get { return _neck; }
            set { _neck = value; }
        }

        public Vector2 shoulderL
        {
            get { return _shoulderL; }
            set { _shoulderL = value; }
        }

        public Vector2 shoulderR
        {
            get { return _shoulderR; }
            set { _shoulderR = value; }
        }

        public Vector2 elbowL
        {
            get { return _elbowL; }
            set { _elbowL = value; }
        }

        public Vector2 elbowR
        {
            get { return _elbowR; }
            set { _elbowR = value; }
        }

        public Vector2 upBody
        {
            get { return _upBody; }
            set { _upBody = value; }
        }

        public int gestureID
        {
            get { return _gestureID; }
            set { _gestureID = value; }
        }
    }
}
