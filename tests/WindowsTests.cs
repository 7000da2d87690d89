/*
 * Checks the Windows start-up flow from end to end using xUnit. Each test calls StartAtCameraStep
 * with a camera count and a list of tracker frames. It then runs host frames until a scene loads
 * or a value arrives, and asserts on body data, gestures, silhouette pixels, recorded GUI calls or
 * a quit request. Host, the TASilhouetteData instance and the RenbeTro instance are shared, so
 * Dispose resets all three after every test to keep one test's state out of the next.
 */
using System;
using System.Diagnostics;
using System.Threading;
using IxraVia;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class WindowsTests : IDisposable
    {
        /// <summary>
        /// Set only by StartAtCameraStep, and Dispose disposes it, so every test must begin with
        /// that call.
        /// </summary>
        private StandIn service;
        private TASetting setting;

        public void Dispose()
        {
            Host.Reset();
            // TheGraySilhouetteStandsUpright switches this shared instance to gray, so Dispose
            // sets it back to video for later tests.
            TASilhouetteData.getInstance().setSilhouetteType(TASilhouetteData.silhouetteType.TYPE_VIDEO);
            RenbeTro.ReleaseInstance();
            service.Dispose();
        }

        /// <summary>
        /// Starts the tracking service stand-in and the start-up screen, lets the licence check
        /// fail as it must, then moves the screen on to its camera step as a test behind the check.
        /// </summary>
        private void StartAtCameraStep(int cameras, params string[] frames)
        {
            service = StandIn.Tracker("--cameras " + cameras, frames);
            Scene.Load(true, Scenes.WINDOWS_FIRST);
            Assert.True(Host.RunUntil(() => Scene.Label("Invalid") != null, 10f));
            setting = GameObject.Find("Setting").GetComponent<TASetting>();
            setting.changeToNextState(3);
        }

        /// <summary>
        /// Runs frames while the service's frames arrive in real time.
        /// </summary>
        private static bool WaitUntil(Func<bool> condition)
        {
            // Polls for at most 10000 ms, running one frame and sleeping 5 ms on each pass. The
            // final call to condition means a value reached on the last pass still counts, and a
            // condition that is already true returns without running any frame.
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition() && clock.ElapsedMilliseconds < 10000)
            {
                Host.Frame();
                Thread.Sleep(5);
            }
            return condition();
        }

        private static GameObject Calrevia()
        {
            return GameObject.FindWithTag("Calrevia");
        }

        [Fact]
        public void TrackedBodiesAndGesturesReachTheGame()
        {
            StartAtCameraStep(1, Scene.Body(100, extras: "|27"));
            Assert.True(Host.RunUntil(() => Host.LoadedScene == "CalibrationAndTutorial", 2f));
            TABodyData body = Calrevia().GetComponent<TABodyData>();
            // Uses WaitUntil rather than a single check because the frames arrive in real time and
            // not on a fixed frame.
            Assert.True(WaitUntil(() => body.root == new Vector2(220, 150)));
            Assert.Equal(new Vector2(220, 60), body.face);
            TAGestureInput gestures = Calrevia().GetComponent<TAGestureInput>();
            Assert.True(WaitUntil(() => gestures.gestureId == 27));
        }

        [Fact]
        public void IndicatorImagesSetTheSilhouetteAndAPlayerAtTheTopEdgeIsTooClose()
        {
            // Builds 60 copies of one body frame, then rewrites "160;60;" to "160;2;" in frames 30
            // to 59. The second half therefore puts that point at y 2, the top edge.
            string[] frames = Scene.Repeat(Scene.Body(160), 60);
            for (int i = 30; i < 60; i++)
                frames[i] = frames[i].Replace("160;60;", "160;2;");
            StartAtCameraStep(1, frames);
            Assert.True(Host.RunUntil(() => Host.LoadedScene == "CalibrationAndTutorial", 2f));
            Color32[] silhouette = TASilhouetteData.getInstance().silhouette;
            // The silhouette array is read once, so this wait only sees pixels written into that
            // same array.
            Assert.True(WaitUntil(() => TAGlobal.hasReceiveSilhoute && Array.Exists(silhouette, p => p.r == 157 && p.a == 255)));
            Assert.True(WaitUntil(() => global::Calrevia.positionTooClose));
            // After the flag turns on, the test also waits for it to clear again.
            Assert.True(WaitUntil(() => !global::Calrevia.positionTooClose));
        }

        /// <summary>
        /// A body from face to hip (y 60 to 150 of 240) stands in texture rows 41 to 98, as in the
        /// colour format.
        /// </summary>
        [Fact]
        public void TheGraySilhouetteStandsUpright()
        {
            StartAtCameraStep(1, Scene.Body(160));
            Assert.True(Host.RunUntil(() => Host.LoadedScene == "CalibrationAndTutorial", 2f));
            TASilhouetteData data = TASilhouetteData.getInstance();
            data.setSilhouetteType(TASilhouetteData.silhouetteType.TYPE_GRAY);
            // Waits for the first body row to reach 41 before checking both rows, because the type
            // change takes effect only on later frames.
            Assert.True(WaitUntil(() => Scene.BodyRows(data.silhouette, p => p.a == 170)[0] == 41));
            Assert.Equal(new[] { 41, 98 }, Scene.BodyRows(data.silhouette, p => p.a == 170));

            ((TAWindowService)UnityEngine.Object.FindObjectOfType(typeof(TAWindowService))).OnIndicatorUpdate(new byte[160 * 120], 160 * 120, 160, 120, 0);
            data.setSilhouetteType(TASilhouetteData.silhouetteType.TYPE_VIDEO);
            Host.Frame();
            Assert.DoesNotContain(Host.Log, l => l.StartsWith("exception"));
        }

        [Fact]
        public void TwoCamerasFillTheComboBoxAndAChoiceOpensThatCamera()
        {
            StartAtCameraStep(2, Scene.Body(160));
            // Waits for two "Connect Successfully" labels, one per camera, before checking that
            // camera 0 is the one in use.
            Assert.True(Host.RunUntil(() => GUI.Recorded.FindAll(c => c.text == "Connect Successfully").Count == 2, 6f));
            Assert.Equal(0, RenbeTro.GetInstance().GetLastUsedCamera());

            GUICall box = GUI.Recorded.Find(c => c.text == "Camera 0");
            // The first click, 5 px inside the box, opens its list. The second click picks the
            // "Camera 1" entry, and the frame after each click lets the GUI handle it.
            Scene.Click(box.rect.x + 5, box.rect.y + 5);
            Host.Frame();
            GUICall second = GUI.Recorded.Find(c => c.text == "Camera 1");
            Scene.Click(second.rect.x + 5, second.rect.y + 5);
            Host.Frame();
            Assert.Equal(1, RenbeTro.GetInstance().GetLastUsedCamera());
            Assert.NotNull(GUI.Recorded.Find(c => c.text == "Camera 1"));
        }

        [Fact]
        public void NoCameraShowsTheFailureAndOffersCancel()
        {
            StartAtCameraStep(0, Scene.Body(160));
            Assert.True(Host.RunUntil(() => Scene.Label("Fail to Detect") != null, 1f));
            // Takes the first recorded button lower than y 400 as cancel.
            GUICall cancel = GUI.Recorded.Find(c => c.kind == "Button" && c.rect.y > 400);
            Scene.Click(cancel.rect.x + 10, cancel.rect.y + 10);
            Assert.True(Host.QuitRequested);
            // Cancel asks the host to quit while the loaded scene stays the first Windows scene.
            Assert.Equal(Scenes.WINDOWS_FIRST, Host.LoadedScene);
        }
    }
}
