/*
 * Drives the calibration-and-tutorial scene, and the game scene's pause overlay, with scripted
 * body frames. Each test loads a scene, may swap the frames partway with Scene.Play, and advances
 * time with Host until a condition holds. It then checks three things: the hint sprite on the
 * Calibration-tagged object, whether a Tutorial-tagged object exists, and which scene Host reports
 * loaded. Dispose clears the shared static state after each test, so results do not depend on test
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CalibrationTests : IDisposable
    {
        /// <summary>
        /// xUnit calls this after every test. Time.timeScale is a static field, so a 0 left behind
        /// by the pause test would otherwise slow every later test.
        /// </summary>
        public void Dispose()
        {
            Host.Reset();
            Time.timeScale = 1;
        }

        /// <summary>
        /// Gives null while no Calibration-tagged object exists. The comparisons in the waits then
        /// come out false and keep waiting instead of throwing.
        /// </summary>
        private static string BottomText()
        {
            GameObject calibration = GameObject.FindWithTag("Calibration");
            return calibration == null ? null : calibration.GetComponent<CTCalibration>().bottomTextSprite.CurrentSprite.name;
        }

        private static bool TutorialActive()
        {
            return GameObject.FindWithTag("Tutorial") != null;
        }

        [Fact]
        public void APlayerOnTheLeftIsToldToStepRightThenTheMiddleStartsTheTutorial()
        {
            Scene.Load(false, "CalibrationAndTutorial", Scene.Body(270));
            Assert.True(Host.RunUntil(() => BottomText() == "calibration_rightstep_en", 8f));
            CTCalibration calibration = GameObject.FindWithTag("Calibration").GetComponent<CTCalibration>();
            Assert.True(calibration.leftArrow.renderer.enabled);
            // Both the arrow's renderer and the recorded incorrect sound are checked, so the hint
            // has to come with its arrow and its sound, not only its text.
            Assert.Contains(calibration.soundIncorrect.name, calibration.audio.played);

            Scene.Play(Scene.Body(160));
            Assert.True(Host.RunUntil(() => BottomText() == "calibration_complete_en", 8f));
            // Right after the complete message the tutorial must not exist yet, but it must appear
            // within the next 1.5. The handover to the tutorial is therefore delayed, not
            // immediate.
            Assert.False(TutorialActive());
            Assert.True(Host.RunUntil(TutorialActive, 1.5f));
            Assert.False(calibration.gameObject.activeSelf);
        }

        [Fact]
        public void OverlapThenWarningsHoldCalibrationUntilCleared()
        {
            Scene.Load(false, "CalibrationAndTutorial", Scene.Body(270, extras: "|0|1;0"));
            Assert.True(Host.RunUntil(() => BottomText() == "calibration_overlap_left_en", 8f));
            Scene.Play(Scene.Body(270, extras: "|0|0;9"));
            Assert.True(Host.RunUntil(() => BottomText() == "calibration_lighting_too_bright_en", 2f));
            // Two more seconds on the same warning frames must leave the warning unchanged. This
            // shows that a warning holds calibration for as long as its frames last, rather than
            // timing out.
            Host.RunSeconds(2f);
            Assert.Equal("calibration_lighting_too_bright_en", BottomText());
            Scene.Play(Scene.Body(270, extras: "|0|0;0"));
            Assert.True(Host.RunUntil(() => BottomText() == "calibration_rightstep_en", 2f));
        }

        /// <summary>
        /// A body from face to hip (y 60 to 150 of 240) stands in texture rows 41 to 98; a head at
        /// the top edge is too close, a hip at the bottom edge is not.
        /// </summary>
        [Fact]
        public void TheSilhouetteStandsUprightAndAHeadAtTheTopEdgeIsTooClose()
        {
            string body = Scene.Body(160);
            Scene.Load(false, "CalibrationAndTutorial", body);
            // The array is fetched once, before any frame runs, and read after 0.2 seconds. The
            // row check therefore sees whatever was written into this same array.
            Color32[] silhouette = TASilhouetteData.getInstance().silhouette;
            Host.RunSeconds(0.2f);
            Assert.Equal(new[] { 41, 98 }, Scene.BodyRows(silhouette, p => p.r == 157));
            Assert.False(Calrevia.positionTooClose);
            // Replace changes nothing unless Body(160) contains "160;60;". In that case the frames
            // stay the same and the wait fails, so these edits depend on the frame format
            // Scene.Body produces.
            Scene.Play(body.Replace("160;60;", "160;2;"));
            Assert.True(Host.RunUntil(() => Calrevia.positionTooClose, 1f));
            // positionTooClose must clear on this frame, which per the summary puts the body at
            // the bottom edge. Only the top edge counts as too close.
            Scene.Play("160;238;" + body.Substring(8));
            Assert.True(Host.RunUntil(() => !Calrevia.positionTooClose, 1f));
        }

        /// <summary>
        /// Both hands above the face, the right one at the far right for a second, then near the
        /// middle for a second: each target of each tutorial step is reached in turn.
        /// </summary>
        private static string[] Waving()
        {
            // Two blocks of 30 identical frames that differ only in Body's third argument, 10
            // versus 150.
            List<string> frames = new List<string>(Scene.Repeat(Scene.Body(160, 30, 10, 30), 30));
            frames.AddRange(Scene.Repeat(Scene.Body(160, 30, 150, 30), 30));
            return frames.ToArray();
        }

        [Fact]
        public void TheTutorialRunsThroughItsStepsToLoadingAndTheGame()
        {
            Scene.Load(false, "CalibrationAndTutorial", Waving());
            Assert.True(Host.RunUntil(TutorialActive, 12f));
            CTTutorial tutorial = GameObject.FindWithTag("Tutorial").GetComponent<CTTutorial>();
            List<int> steps = new List<int>();
            Assert.True(Host.RunUntil(() =>
            {
                // A state id is recorded only while the calibration scene is still loaded, and
                // only the first time it is seen. The expected 0 to 7 therefore means every step
                // was entered in rising order with none skipped. A return to an earlier step would
                // not show in the list.
                if (Host.LoadedScene == "CalibrationAndTutorial" && !steps.Contains(tutorial.curStateId))
                    steps.Add(tutorial.curStateId);
                return Host.LoadedScene == "loading";
            }, 60f));
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, steps.ToArray());
            Assert.True(Host.RunUntil(() => Host.LoadedScene == "game", 1f));
        }

        [Fact]
        public void LosingTheTrackerInTheTutorialGoesBackToCalibration()
        {
            Scene.Load(false, "CalibrationAndTutorial", Scene.Body(160));
            Assert.True(Host.RunUntil(TutorialActive, 12f));
            // One empty frame stands for a lost tracker. The tutorial must disappear and
            // calibration must come back to its position hint.
            Scene.Play("");
            Assert.True(Host.RunUntil(() => !TutorialActive(), 3f));
            Assert.Equal("calibration_position_en", BottomText());
        }

        [Fact]
        public void ThePauseOverlayResumesTheGameWhenItFinishes()
        {
            Scene.Load(false, "game", Scene.Body(160));
            Host.RunFrames(5);
            GameController game = (GameController)UnityEngine.Object.FindObjectOfType(typeof(GameController));
            game.PauseGame();
            // PauseGame takes effect at once, with no frame run, and brings up the calibration
            // overlay in its pause form.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(GameObject.FindWithTag("Calibration").GetComponent<CTCalibration>().forGamePause);
            // The game counts as resumed once timeScale is back to 1. The overlay must also be
            // gone by then.
            Assert.True(Host.RunUntil(() => Time.timeScale == 1f, 10f));
            Assert.Null(GameObject.FindWithTag("Calibration"));
        }
    }
}
