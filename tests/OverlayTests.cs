/*
 * Tests overlay components in a loaded Android scene whose activity plays body frames: the exit
 * ring, the step counter, the exit button, digit text and an auto-destroying particle effect. The
 * constructor loads the first Android scene with an upright body at hip x 160 and runs one frame.
 * Each test builds its component with Host.Build, changes the played pose with Scene.Play, and
 * moves time on with Host.RunSeconds or RunUntil. It then checks what GUI.Recorded shows, using
 * named blank textures to tell which image was drawn. Dispose resets Host.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class OverlayTests : IDisposable
    {
        public OverlayTests()
        {
            Scene.Load(false, Scenes.ANDROID_FIRST, Scene.Body(160));
            Host.Frame();
        }

        public void Dispose()
        {
            Host.Reset();
        }

        private static Texture2D[] Textures(params string[] names)
        {
            // Each name gets its own blank 100×40 texture, so draws can be told apart by name.
            return Array.ConvertAll(names, n => { Texture2D t = new Texture2D(100, 40); t.name = n; return t; });
        }

        /// <summary>
        /// Appends the names of drawn ring textures from the recorded GUI calls. A name equal to
        /// the last one kept is skipped, so a ring shown over several frames counts once.
        /// </summary>
        private static List<string> Drawn(List<string> seen)
        {
            foreach (GUICall call in GUI.Recorded)
            {
                if (call.kind == "DrawTexture" && call.texture != null && (seen.Count == 0 || seen[seen.Count - 1] != call.texture.name) && call.texture.name.StartsWith("ring"))
                    seen.Add(call.texture.name);
            }
            // Always returns the list it was given, so inside RunUntil the call only collects
            // names and fired decides when to stop.
            return seen;
        }

        [Fact]
        public void ExitRingFiresAfterTheHoldAndLeavingThePoseCancelsIt()
        {
            TAExitCircle circle = null;
            List<string> names = new List<string>();
            // Names run from ring47 down to ring00, so array index 0 holds ring47.
            for (int i = 47; i >= 0; i--)
                names.Add("ring" + i.ToString("D2"));
            Host.Build(() =>
            {
                circle = new GameObject("exit").AddComponent<TAExitCircle>();
                circle.circleTextures = Textures(names.ToArray());
                circle.defaultTextures = Textures("default_cn", "default_en");
            });
            int fired = 0;
            circle.setHandleCountdown(() => fired++);

            // Body(160, 30) raises the left hand to y 30.
            Scene.Play(Scene.Body(160, 30));
            // Holding for 1.5 s and then leaving the pose must not fire: fired ends at exactly 1,
            // from the second hold.
            Host.RunSeconds(1.5f);
            Scene.Play(Scene.Body(160));
            Host.RunSeconds(1f);
            Scene.Play(Scene.Body(160, 30));
            List<string> seen = new List<string>();
            Assert.True(Host.RunUntil(() => Drawn(seen) != null && fired > 0, 4f));
            Assert.Equal(1, fired);
            Assert.True(seen.Count > 20);
            List<string> inNameOrder = new List<string>(seen);
            inNameOrder.Sort();
            // Names seen must be in ascending name order, which is descending array index: the
            // ring steps from the end of circleTextures back to its start.
            Assert.Equal(inNameOrder, seen);

            // With no handler set, a finished ring ends the app: quit is requested and the
            // activity exits.
            circle.setHandleCountdown(null);
            Assert.True(Host.RunUntil(() => Host.QuitRequested, 4f));
            Assert.True(AndroidActivity.Instance.Exited);
        }

        [Fact]
        public void StepCounterCountsThreeTwoOneAndCallsItsHandler()
        {
            TAStepCounter counter = null;
            Host.Build(() =>
            {
                counter = new GameObject("steps").AddComponent<TAStepCounter>();
                counter.textures = Textures("one", "two", "three");
                counter.texturesPause = Textures("pause_one", "pause_two", "pause_three");
            });
            int fired = 0;
            counter.setHandleCountdown(() => fired++);
            Host.Frame();
            // Raising the left hand starts the count.
            Scene.Play(Scene.Body(160, 30));
            List<string> seen = new List<string>();
            // Records each change of pause texture drawn until the handler fires.
            Assert.True(Host.RunUntil(() =>
            {
                GUICall call = GUI.Recorded.Find(c => c.kind == "DrawTexture" && c.texture.name.StartsWith("pause"));
                if (call != null && (seen.Count == 0 || seen[seen.Count - 1] != call.texture.name))
                    seen.Add(call.texture.name);
                return fired > 0;
            }, 3f));
            // The countdown shows the pause textures from the last index down; with a handler set,
            // nothing requests quit.
            Assert.Equal(new[] { "pause_three", "pause_two", "pause_one" }, seen);
            Assert.False(Host.QuitRequested);
        }

        [Fact]
        public void ExitButtonHidesWhenTheMouseIsStillAndQuitsOnAClick()
        {
            Host.Build(() =>
            {
                TAExitBtn button = new GameObject("exitButton").AddComponent<TAExitBtn>();
                button.buttonTex1 = Textures("exit")[0];
                button.buttonTex2 = Textures("exit_hover")[0];
                button.buttonTex3 = Textures("exit_down")[0];
                // The click below at (1120, 30) sits 20 and 10 pixels past this position;
                // Scene.Click takes top-left coordinates, as GUI does.
                button.buttonPos = new Vector2(1100, 20);
            });
            Func<bool> shown = () => GUI.Recorded.Exists(c => c.texture != null && c.texture.name.StartsWith("exit"));
            Host.Frame();
            // The button stays hidden until the mouse moves.
            Assert.False(shown());
            Input.SetMousePosition(300, 300);
            Host.RunFrames(2);
            Assert.True(shown());
            // After 3.2 s with the mouse still, the button is hidden again.
            Host.RunSeconds(3.2f);
            Assert.False(shown());

            Scene.Click(1120, 30);
            Assert.True(Host.QuitRequested);
            Assert.True(AndroidActivity.Instance.Exited);
        }

        [Fact]
        public void TextPadsLaysOutAndRightAlignsDigitsAndDropsExtraOnes()
        {
            TATKText text = null;
            Host.Build(() =>
            {
                text = new GameObject("text").AddComponent<TATKText>();
                text.transform.localPosition = new Vector3(10, 0, 0);
                // minLength 3 pads shorter values with leading zeros.
                text.minLength = 3;
                text.gapx = 1;
                text.baseStr = "num_";
                text.numSprite = Host.Prefab("num");
                text.numSprite.AddComponent<tk2dSprite>();
            });
            text.setValueString("7");
            Assert.Equal(new[] { "num_0", "num_0", "num_7" }, Digits(text));
            // Three digits move the object from its set x of 10 to 7, and the third digit sits at
            // local x 3.
            Assert.Equal(7f, text.transform.localPosition.x);
            Assert.Equal(3f, text.transform.GetChild(2).localPosition.x);

            text.setValueString("12345");
            Host.Frame();
            Assert.Equal(new[] { "num_1", "num_2", "num_3", "num_4", "num_5" }, Digits(text));
            // Values longer than minLength are not cut: all five digits are shown.
            Assert.Equal(5f, text.transform.localPosition.x);
            text.setValueString("42");
            Host.Frame();
            // Going back to a shorter value pads to three digits again, and the surplus digit
            // objects are gone from the children.
            Assert.Equal(new[] { "num_0", "num_4", "num_2" }, Digits(text));
        }

        /// <summary>
        /// Reads each child's current tk2dSprite name, in child order.
        /// </summary>
        private static string[] Digits(TATKText text)
        {
            List<string> digits = new List<string>();
            foreach (Transform child in text.transform)
                digits.Add(child.GetComponent<tk2dSprite>().CurrentSprite.name);
            return digits.ToArray();
        }

        [Fact]
        public void ShurikenEffectGoesWhenItsParticlesDie()
        {
            GameObject effect = null, kept = null;
            Host.Build(() =>
            {
                effect = new GameObject("effect");
                kept = new GameObject("kept");
                foreach (GameObject go in new[] { effect, kept })
                {
                    ParticleSystem particles = go.AddComponent<ParticleSystem>();
                    // Emission is non-looping for 1 s and particles live 0.5 s, so particles are
                    // still alive at 1.2 s and all are gone by about 1.5 s.
                    particles.loop = false;
                    particles.duration = 1;
                    particles.startLifetime = 0.5f;
                    go.AddComponent<CFX_AutoDestructShuriken>();
                }
                // OnlyDeactivate makes the component deactivate its object instead of destroying
                // it.
                kept.GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
            });
            Host.RunSeconds(1.2f);
            // A Unity Object converts to false once destroyed, so these asserts check whether the
            // object still exists.
            Assert.True(effect);
            Assert.True(Host.RunUntil(() => !effect, 1f));
            Assert.True(kept);
            Assert.False(kept.activeSelf);
        }
    }
}
