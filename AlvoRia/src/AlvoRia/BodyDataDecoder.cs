/*
 * Parses a binary packet holding one or two bodies into IBodyData targets by reading 32-bit
 * unsigned integers through a shared static cursor. decode rewinds the cursor and walks the fields
 * in a fixed order, ReadUInt32 consumes four bytes per call, and GetRevBytes hands those bytes
 * over reversed.
 */
using System;
using UnityEngine;

namespace AlvoRia
{
    public class BodyDataDecoder
    {
        /// <summary>
        /// Byte offset of the next read. It is static, so every call shares one cursor and two
        /// decodes running at once would disturb each other.
        /// </summary>
        private static int pos = 0;

        public static void decode(byte[] bytes, IBodyData lbodyData, IBodyData rbodyData)
        {
            // Skips the first 8 bytes. The body count comes next, then 21 values per body (ten x/y
            // pairs and a gesture ID), so one body needs 96 bytes and two need 180.
            pos = 8;
            uint bodyCount = ReadUInt32(bytes);
            // x is mirrored as 320 - x, so a raw 100 becomes 220; in an unchecked context, a raw x
            // above 320 wraps to a huge unsigned value. Arguments are evaluated left to right, so
            // x is read before y.
            lbodyData.hip = new Vector2(320u - ReadUInt32(bytes), ReadUInt32(bytes));
            lbodyData.upBody = new Vector2(320u - ReadUInt32(bytes), ReadUInt32(bytes));
            lbodyData.shoulderL = new Vector2(320u - ReadUInt32(bytes), ReadUInt32(bytes));
            lbodyData.shoulderR = new Vector2(320u - ReadUInt32(bytes), ReadUInt32(bytes));
            lbodyData.neck = new Vector2(320u - ReadUInt32(bytes), ReadUInt32(bytes));
            lbodyData.face = new Vector2(320u - ReadUInt32(bytes), ReadUInt32(bytes));
            lbodyData.elbowL = new Vector2(320u - ReadUInt32(bytes), ReadUInt32(bytes));
            lbodyData.handL = new Vector2(320u - ReadUInt32(bytes), ReadUInt32(bytes));
            lbodyData.elbowR = new Vector2(320u - ReadUInt32(bytes), ReadUInt32(bytes));
            lbodyData.handR = new Vector2(320u - ReadUInt32(bytes), ReadUInt32(bytes));
            lbodyData.gestureID = (int)ReadUInt32(bytes);
            if (bodyCount == 2u)
            {
                rbodyData.hip = new Vector2(320u - ReadUInt32(bytes), ReadUInt32(bytes));
                rbodyData.upBody = new Vector2(320u - ReadUInt32(bytes), ReadUInt32(bytes));
                rbodyData.shoulderL = new Vector2(320u - ReadUInt32(bytes), ReadUInt32(bytes));
                rbodyData.shoulderR = new Vector2(320u - ReadUInt32(bytes), ReadUInt32(bytes));
                rbodyData.neck = new Vector2(320u - ReadUInt32(bytes), ReadUInt32(bytes));
                rbodyData.face = new Vector2(320u - ReadUInt32(bytes), ReadUInt32(bytes));
                rbodyData.elbowL = new Vector2(320u - ReadUInt32(bytes), ReadUInt32(bytes));
                rbodyData.handL = new Vector2(320u - ReadUInt32(bytes), ReadUInt32(bytes));
                rbodyData.elbowR = new Vector2(320u - ReadUInt32(bytes), ReadUInt32(bytes));
                rbodyData.handR = new Vector2(320u - ReadUInt32(bytes), ReadUInt32(bytes));
                rbodyData.gestureID = (int)ReadUInt32(bytes);
            }
        }

        private static uint ReadUInt32(byte[] bytes)
        {
            // Reversing before BitConverter makes a little-endian host read the bytes as
            // big-endian: the bytes 00 00 01 02 give 258.
            byte[] reversed = GetRevBytes(bytes, pos, 4);
            uint value = BitConverter.ToUInt32(reversed, 0);
            pos += 4;
            return value;
        }

        private static byte[] GetRevBytes(byte[] bytes, int position, int length)
        {
            byte[] result = new byte[length];
            int index = 0;
            for (int i = position + length - 1; i >= position; i--)
            {
                result[index] = bytes[i];
                index++;
            }
            return result;
        }
    }
}
