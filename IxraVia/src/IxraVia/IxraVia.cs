/*
 * Declares the data shapes for gesture and camera exchange: two gesture-code enums, a fixed-layout
 * gesture record whose payload is either an angle or a point, hand-tracking structs nested from
 * fingers, node and box into a hand, and camera descriptors that wrap a format inside a config.
 * The types hold plain fields only, with no methods or shared state, so any order of filling them
 * rests with the code that uses them.
 */
using System;
using System.Runtime.InteropServices;
namespace IxraVia
{
    /// <summary>
    /// Members after gesUndefined are numbered implicitly from 0, so each value depends on its
    /// position; for example gesMouseMove is 23 and gesBodyHold is 72, and inserting a member
    /// shifts every later code.
    /// </summary>
    public enum MobiGestureEvent
    {
        gesUndefined = -1,
        gesNeutral,
        gesL5R7,
        gesL5R1,
        gesL5R6,
        gesL4R8,
        gesL1R8,
        gesL3R8,
        gesL4R7,
        gesL1R7,
        gesL4R1,
        gesL1R1,
        gesL3R7,
        gesL3R1,
        gesL4R6,
        gesL1R6,
        gesL3R6,
        gesL1R2,
        gesL2R1,
        gesL2R6,
        gesL2R7,
        gesL3R2,
        gesL4R2,
        gesL5R2,
        gesMouseMove,
        gesMouseClick,
        gesMouseDBClick,
        gesMouseLeftDown,
        gesLeftLeft,
        gesLeftRight,
        gesRightLeft,
        gesRightRight,
        gesLeftUp,
        gesLeftDown,
        gesRightUp,
        gesRightDown,
        gesBothUp,
        gesBothDown,
        gesBodyLeft,
        gesBodyRight,
        gesHandsFar,
        gesHandsClose,
        gesLeftRightFast,
        gesRightLeftFast,
        gesStopLeftFast,
        gesStopRightFast,
        gesLeftUpShift,
        gesRightUpShift,
        gesHeadTilt,
        gesHandsMovingFront,
        gesLeftLiftShift,
        gesRightLiftShift,
        gesHandsMovingBodyLeft,
        gesHandsMovingBodyRight,
        gesLeftLiftShiftBodyLeft,
        gesLeftLiftShiftBodyRight,
        gesRightLiftShiftBodyLeft,
        gesRightLiftShiftBodyRight,
        gesLeftHigherRightMiddle,
        gesLeftLowerRightMiddle,
        gesLeftEqualRightMiddle,
        gesLeftHigherRightBottom,
        gesLeftLowerRightBottom,
        gesRightHold,
        gesBothUpChest,
        gesRightMiddle,
        gesLeftUpRightActive,
        gesLeftUpRightNotActive,
        gesLeftTilt,
        gesRightTilt,
        gesHandsMovingFrontStop,
        gesCrouch,
        gesCrouchUp,
        gesBodyHold
    };

    /// <summary>
    /// Values are set explicitly and not in order, and some members share a number (27, 30 and 32
    /// each appear twice), so those names compare equal and cannot both be case labels in one
    /// switch.
    /// </summary>
    public enum MobiMonitorEvent
    {
        gesGMUndefined = -1,
        gesLeftHandLeft = 27,
        gesLeftHandDown = 32,
        gesLeftHandRight = 28,
        gesLeftHandUp = 31,
        gesLeftHandThrowInner = 2,
        gesLeftHandThrowOuter = 3,
        gesLeftHandShakeHorizontal = 4,
        gesLeftHandShakeVertical = 5,
        gesLeftHandCCW = 6,
        gesLeftHandCW = 7,

        gesRightHandRight = 30,
        gesRightHandDown = 34,
        gesRightHandLeft = 29,
        gesRightHandUp = 33,
        gesRightHandThrowInner = 10,
        gesRightHandThrowOuter = 11,
        gesRightHandShakeHorizontal = 12,
        gesRightHandShakeVertical = 13,
        gesRightHandCCW = 14,
        gesRightHandCW = 15,

        gesBothHandClose = 40,
        gesBothHandFar = 39,
        gesBothHandMovingLeft = 18,
        gesBothHandMovingRight = 19,
        gesBothHandUp = 35,
        gesHandsUpDown = 21,
        gesBothHandShakeHorizontal = 22,
        gesBothHandShakeVertical = 23,

        gesBodyTurnLeft = 37,
        gesBodyTurnRight = 38,
        gesBodyJump = 26,
        gesBodySquat = 27,
        gesBodyOut = 0,
        gesHandStir = 8,

        gesLeftHandExtend = 30,
        gesRightHandExtend = 1,
        gesBothHandOnChest = 32,

        gesLeftPalmOpen = 50,
        gesLeftPalmClose = 51,
        gesRightPalmOpen = 52,
        gesRightPalmClose = 53,

        /// <summary>
        /// Every other member of this enum is below this value.
        /// </summary>
        NUM_ALL_GESTURE = 100,

        MOBIMON_EVT_ATT_MOVE = 60,
        MOBIMON_EVT_RAISE = 61,
        MOBIMON_EVT_ATT_CLOSE = 62,
        MOBIMON_EVT_ATT_DEPART = 63
    };

    /// <summary>
    /// Explicit layout makes fAngle and fPoint overlap from byte 4, so the struct is 12 bytes and
    /// writing one payload overwrites the other; fAngle reads the same bytes as fPoint.x.
    /// </summary>
    [ StructLayout( LayoutKind.Explicit ) ]
    public struct MobiGesture
    {
        [ FieldOffset( 0 ) ]
        public int gestureCode;

        [ FieldOffset( 4 ) ]
        public float fAngle;

        [ FieldOffset( 4 ) ]
        public MobiPoint fPoint;
    }

    /// <summary>
    /// Two floats in declaration order make 8 bytes, which is the span fPoint takes at offset 4 in
    /// MobiGesture.
    /// </summary>
    public struct MobiPoint
    {
        public float x, y;
    }

    [ Serializable ]
    public struct MobiRect
    {
        public int xMin, yMin, xMax, yMax;
    }

    /// <summary>
    /// numFinger is stored apart from fingerPoint, and nothing here keeps it equal to the array's
    /// length; the array field may also be left null.
    /// </summary>
    [ Serializable ]
    public struct MobiFingers
    {
        public int numFinger;
        public int[] fingerPoint;
    }

    [ Serializable ]
    public struct MobiNode
    {
        public float x;
        public float y;
        public float z;
        public int id;
        public float confidence;
    }

    /// <summary>
    /// Each nested type carries the Serializable attribute as well, as binary serialization of a
    /// hand requires.
    /// </summary>
    [ Serializable ]
    public struct MobiHand
    {
        public MobiFingers fingers;
        public MobiNode node;
        public MobiRect rect;
        public int state;
    }

    /// <summary>
    /// gesIDNum, like numFinger, is a separate count that nothing here ties to the length of gesID.
    /// </summary>
    public struct NewLayerGesture
    {
        public float[] handMapPos;
        public MobiMonitorEvent[] gesID;
        public int gesIDNum;
    }

    public struct SFXCameraInfo
    {
        public int iIndex;
        public byte[] sName;
        public SFXCameraConfig stConfig;
    }

    /// <summary>
    /// Same shape as SFXCameraInfo except that sName is a String rather than a byte array.
    /// </summary>
    public struct SFXCameraInfo2
    {
        public int iIndex;
        public String sName;
        public SFXCameraConfig stConfig;
    }

    /// <summary>
    /// Holds a SFXCameraFormat, itself marked serializable, so the config can be serialized as a
    /// unit; the two camera info structs lack the attribute.
    /// </summary>
    [ Serializable ]
    public struct SFXCameraConfig
    {
        public SFXCameraFormat stFormat;
        public double dTryFrameRate;
    }

    [ Serializable ]
    public struct SFXCameraFormat
    {
        public int iWidth, iHeight, iTryWidth, iTryHeight;
    }
}
