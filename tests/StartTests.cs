/*
 * Checks start-up flows: the Windows first scene against a tracking service started with StandIn,
 * the Android first scene's timed views and its billing gate, and reading the config. Dispose
 * resets Host and releases the RenbeTro singleton between tests.
 */
using System;
using System.IO;
using IxraVia;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests : IDisposable
    {
        public void Dispose()
        {
            Host.Reset();
            RenbeTro.ReleaseInstance();
        }

        [Fact]
        public void WindowsStartPassesTheInternetCheckAndRefusesTheLicence()
        {
            // The tracking service gets a single empty frame line.
            using (StandIn.Tracker("", ""))
            {
                Scene.Load(true, Scenes.WINDOWS_FIRST);
                Assert.True(Host.RunUntil(() => Scene.Label("Invalid") != null, 10f));
                Assert.NotNull(Scene.Label("Connect Successfully"));
                Assert.Contains("keynum: ALVORIA-STAND-IN", Host.Log);

                // The help button is the one placed to the right of x 1000; the cancel button is
                // to the left of it.
                GUICall help = GUI.Recorded.Find(c => c.kind == "Button" && c.rect.x > 1000);
                Scene.Click(help.rect.x + 10, help.rect.y + 10);
                // Help opens the configured help address and does not quit.
                Assert.Contains("open url: http://localhost/alvoria/help", Host.Log);
                Assert.False(Host.QuitRequested);
                GUICall cancel = GUI.Recorded.Find(c => c.kind == "Button" && c.rect.x < 1000);
                Scene.Click(cancel.rect.x + 10, cancel.rect.y + 10);
                Assert.True(Host.QuitRequested);
                // Only the settings scene is ever loaded.
                Assert.Equal(new[] { "scene loaded: setting" }, Host.Log.FindAll(l => l.StartsWith("scene loaded")));
            }
        }

        [Fact]
        public void AndroidStartOpensTheInfoAndRechargeViewsAndLoadsNothingUnpaid()
        {
            Scene.Load(false, Scenes.ANDROID_FIRST);
            // The info view opens between 1.9 s and 2.1 s after load.
            Host.RunSeconds(1.9f);
            Assert.False(AndroidActivity.Instance.InfosViewOpen);
            Host.RunSeconds(0.2f);
            Assert.True(AndroidActivity.Instance.InfosViewOpen);
            // The recharge view opens between 7.9 s and 8.2 s after load.
            Host.RunSeconds(5.8f);
            Assert.False(AndroidActivity.Instance.RechargeViewOpen);
            Host.RunSeconds(0.3f);
            Assert.True(AndroidActivity.Instance.RechargeViewOpen);
            // Without payment, nothing beyond the home scene loads.
            Host.RunSeconds(2f);
            Assert.Equal("home", Host.LoadedScene);
        }

        [Fact]
        public void PaidBillingLetsTheHomeScreenLoadCalibration()
        {
            Scene.Load(false, Scenes.ANDROID_FIRST);
            // Marking billing as paid lets home load CalibrationAndTutorial within 9 s, without
            // the recharge view.
            AndroidActivity.Instance.MakePaid();
            Assert.True(Host.RunUntil(() => Host.LoadedScene == "CalibrationAndTutorial", 9f));
            Assert.False(AndroidActivity.Instance.RechargeViewOpen);
        }

        [Fact]
        public void ConfigIsReadFromMobiAndKeepsItsDefaultsWithoutIt()
        {
            Host.Reset();
            TALoadCofig config = new GameObject("config").AddComponent<TALoadCofig>();
            config.loadConfigFile();
            Assert.Equal("stand-in-service", config.serviceId);
            Assert.Equal("ALVORIA-STAND-IN", config.serialKeyNum);
            Assert.Equal("http://localhost/alvoria/help", config.helpUrl);
            Assert.True(config.enableListCamera);

            string assets = Application.dataPath;
            // Pointing dataPath at the temp folder leaves no config file to read, so every field
            // keeps its default; the finally block restores the path for later tests.
            Application.dataPath = Path.GetTempPath();
            try
            {
                TALoadCofig defaults = new GameObject("defaults").AddComponent<TALoadCofig>();
                defaults.loadConfigFile();
                Assert.Equal("YOUR_SERVICE_ID", defaults.serviceId);
                Assert.False(defaults.enableListCamera);
                Assert.Null(defaults.helpUrl);
            }
            finally
            {
                Application.dataPath = assets;
            }
        }
    }
}
