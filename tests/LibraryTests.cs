/*
 * Tests the Calrevia-side classes on their own: body and gesture messages sent to a Calrevia
 * object, the binary body decoder, depth interpolation and the skeleton indicator. The constructor
 * builds one object carrying Calrevia, TABodyData and TAGestureInput, then runs a frame so their
 * start-up code has run before any test. Tests drive that object with SendMessage and move time on
 * with Host.Frame. The camera ratios are set to 1, so the expected coordinates carry no extra
 * scaling. Dispose resets Host, so each test starts from an empty scene.
 */
using System;
using System.Collections.Generic;
using AlvoRia;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LibraryTests : IDisposable
    {
        private GameObject calrevia;

        public LibraryTests()
        {
            Scene.Play();
            Host.Reset();
            TAGlobal.g_CameraRatio_X = 1f;
            TAGlobal.g_CameraRatio_Y = 1f;
            Host.Build(() =>
            {
                calrevia = new GameObject("Calrevia");
                calrevia.tag = "Calrevia";
                calrevia.AddComponent<Calrevia>();
                calrevia.AddComponent<TABodyData>();
                calrevia.AddComponent<TAGestureInput>();
            });
            Host.Frame();
        }

        public void Dispose()
        {
            Host.Reset();
        }

        /// <summary>
        /// Builds "first;first+1;…;first+19", which is ten x;y joint pairs; for first 10 the pairs
        /// run from (10,11) to (28,29).
        /// </summary>
        private static string Joints(int first)
        {
            int[] joints = new int[20];
            for (int i = 0; i < 20; i++)
                joints[i] = first + i;
            return string.Join(";", Array.ConvertAll(joints, j => j.ToString()));
        }

        [Fact]
        public void BodyFramesReachTheBodyDataMirroredAndScaled()
        {
            TABodyData body = calrevia.GetComponent<TABodyData>();
            // With a camera 160 wide, the string form is scaled by 320/160 = 2 and x is mirrored
            // as 320 − 2x: the first pair (10,11) becomes (300,22) and the last pair (28,29)
            // becomes (264,58).
            calrevia.SendMessage("setCameraSize", "160;120");
            calrevia.SendMessage("setBodyData", Joints(10));
            Host.Frame();
            Assert.Equal(new Vector2(320 - 10 * 2, 11 * 2), body.root);
            Assert.Equal(new Vector2(320 - 20 * 2, 21 * 2), body.face);
            Assert.Equal(new Vector2(320 - 28 * 2, 29 * 2), body.handR);

            // The int[] form of setBodyData is expected to arrive unscaled and unmirrored: the
            // first pair (50,51) is root and the eighth pair, (64,65), is handL.
            calrevia.SendMessage("setBodyData", Array.ConvertAll(Joints(50).Split(';'), int.Parse));
            Host.Frame();
            Assert.Equal(new Vector2(50, 51), body.root);
            Assert.Equal(new Vector2(64, 65), body.handL);
        }

        [Fact]
        public void AGestureShowsForOneFrame()
        {
            TAGestureInput input = calrevia.GetComponent<TAGestureInput>();
            Host.Frame();
            // -1 is the value when no gesture is present.
            Assert.Equal(-1, input.gestureId);
            calrevia.SendMessage("setGestureId", "27");
            // A gesture id sent as text must appear within 0.2 s and be gone after one more frame.
            Assert.True(Host.RunUntil(() => input.gestureId == 27, 0.2f));
            Host.Frame();
            Assert.Equal(-1, input.gestureId);

            // After reset(), the same id must not appear at all within 2 s.
            input.reset();
            calrevia.SendMessage("setGestureId", "27");
            Assert.False(Host.RunUntil(() => input.gestureId == 27, 2f));
        }

        /// <summary>
        /// Writes 8 zero bytes first, then each value big-endian, so 0x01020304 adds 01 02 03 04.
        /// </summary>
        private static byte[] Encode(params uint[] values)
        {
            List<byte> bytes = new List<byte>(new byte[8]);
            foreach (uint v in values)
                bytes.AddRange(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
            return bytes.ToArray();
        }

        /// <summary>
        /// Twenty consecutive coordinates (ten x;y pairs) followed by one gesture id, so each body
        /// is 21 values.
        /// </summary>
        private static uint[] Body(uint first, uint gesture)
        {
            uint[] body = new uint[21];
            for (uint i = 0; i < 20; i++)
                body[i] = first + i;
            body[20] = gesture;
            return body;
        }

        [Fact]
        public void DecoderReadsOneBodyOrTwo()
        {
            BodyData left = new BodyData();
            BodyData right = new BodyData();
            // The leading value is the body count. With one body the decoder mirrors x as 320 − x
            // and does not scale, so the pair (100,101) becomes hip (220,101).
            List<uint> one = new List<uint> { 1 };
            one.AddRange(Body(100, 27));
            BodyDataDecoder.decode(Encode(one.ToArray()), left, right);
            Assert.Equal(new Vector2(220, 101), left.hip);
            Assert.Equal(new Vector2(320 - 118, 119), left.handR);
            Assert.Equal(27, left.gestureID);
            // With only one body decoded, right is expected to hold (160,200) as its hip.
            Assert.Equal(new Vector2(160f, 200f), right.hip);

            List<uint> two = new List<uint> { 2 };
            two.AddRange(Body(100, 27));
            two.AddRange(Body(200, 31));
            BodyDataDecoder.decode(Encode(two.ToArray()), left, right);
            // The second body fills right: its first pair (200,201) becomes (120,201).
            Assert.Equal(new Vector2(120, 201), right.hip);
            Assert.Equal(31, right.gestureID);
        }

        [Fact]
        public void DepthHolderInterpolatesInsideAndClampsOutside()
        {
            Point[] points = { new Point(0, 1), new Point(2, 3), new Point(4, 7) };
            // Construction doubles each point's x in place, as points[1].x == 4 shows. The
            // expected depths fit a query that is doubled, cut to a whole number and then
            // interpolated linearly. For example, 1.5 → 3 gives 1 + 3/4·2 = 2.5, and 1.4 → 2.8 → 2
            // gives 2. Queries past either end clamp to 1 or 7.
            DepthHolder depth = new DepthHolder(points, 2);
            Assert.Equal(4f, points[1].x);
            Assert.Equal(1f, depth.GetDepth(-1f));
            Assert.Equal(1f, depth.GetDepth(0f));
            Assert.Equal(2f, depth.GetDepth(1f));
            Assert.Equal(2.5f, depth.GetDepth(1.5f));
            Assert.Equal(2f, depth.GetDepth(1.4f));
            Assert.Equal(5f, depth.GetDepth(3f));
            Assert.Equal(7f, depth.GetDepth(4f));
            Assert.Equal(7f, depth.GetDepth(100f));
        }

        [Fact]
        public void IndicatorDrawsTheSkeletonIntoACopyOfItsTexture()
        {
            Texture2D blank = new Texture2D(160, 120);
            Host.Build(() =>
            {
                Indicator indicator = new GameObject("indicator").AddComponent<Indicator>();
                indicator.origTexture = blank;
            });
            Host.Frame();
            // hip and upBody straight above it: the bone between them is a vertical line.
            calrevia.SendMessage("setBodyData", "160;200;160;120;130;120;190;120;160;110;160;60;110;160;110;210;210;160;210;210");
            Host.Frame();

            // The first DrawTexture call recorded in the frame is the indicator drawing its
            // texture.
            GUICall call = GUI.Recorded.Find(c => c.kind == "DrawTexture");
            Assert.NotNull(call);
            Texture2D drawn = (Texture2D)call.texture;
            // The skeleton is drawn into a copy: the drawn texture is a different object, and the
            // original stays transparent at the sampled pixel.
            Assert.NotSame(blank, drawn);
            // Tracker x 160 maps to 5 + 160 * 150 / 320 = 80; y 160 to 5 + 80 * 110 / 240 = 41.
            Assert.Equal(Color.white, drawn.GetPixel(80, 41));
            Assert.Equal(Color.green, drawn.GetPixel(80, 61));
            // A pixel away from the skeleton stays fully transparent.
            Assert.Equal(new Color(0, 0, 0, 0), drawn.GetPixel(20, 100));
            Assert.Equal(new Color(0, 0, 0, 0), blank.GetPixel(80, 41));
        }
    }
}
