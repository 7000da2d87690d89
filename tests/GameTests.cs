/*
 * Plays the game scene through its main paths: the tutorial run, collectables and obstacles, the
 * time running out into game over, reaching the level's distance, the mouse version's next button,
 * paying after a game over, the prop files and road recycling. Load sets the static game state,
 * loads the scene and keeps references to the player, the platform manager and the controller.
 * Tests change fields on these before or while frames run, then wait on Host for boards, player
 * states or scene names. Dispose puts every changed static back, since statics outlive the
 * per-test instance xUnit creates.
 */
using System;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameTests : IDisposable
    {
        /// <summary>
        /// These are set by Load. After a reload a test has to fetch the player again, because the
        /// old reference still points to the previous scene's object.
        /// </summary>
        private PRPlayer player;
        private PRPlaformManager platform;
        private GameController game;

        /// <summary>
        /// These statics are exactly the ones the tests change. Resetting them here means a test
        /// never inherits another test's level, first-game flag, input mode or player counts.
        /// </summary>
        public void Dispose()
        {
            Host.Reset();
            Time.timeScale = 1;
            GameController.levelIndex = 0;
            GameController.firstTimeToPlay = true;
            TAGlobal.isMouseVersion = false;
            PRPlayer.Reset();
        }

        /// <summary>
        /// Loads the game scene for the level, as the first game of the process (with the tutorial
        /// run) or a later one; the scene's scripts have not started yet.
        /// </summary>
        private void Load(int level, bool firstGame, params string[] frames)
        {
            GameController.levelIndex = level;
            GameController.firstTimeToPlay = firstGame;
            PRPlayer.Reset();
            Scene.Load(false, "game", frames.Length > 0 ? frames : new[] { Scene.Body(160) });
            player = Find<PRPlayer>();
            platform = Find<PRPlaformManager>();
            game = Find<GameController>();
        }

        /// <summary>
        /// Gives null when no such object exists. The board waits below depend on that, so they can
        /// poll for a board that has not appeared yet.
        /// </summary>
        private static T Find<T>() where T : UnityEngine.Object
        {
            return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
        }

        [Fact]
        public void TheTutorialRunEndsByStartingTheLevel()
        {
            Load(0, true);
            // One frame lets the scene's scripts start. A first game begins in the automatic
            // tutorial run.
            Host.Frame();
            Assert.Equal(PRPlayer.PlayerState.STATE_AUTO, player.playerState);
            Assert.True(Host.RunUntil(() => player.playerState == PRPlayer.PlayerState.STATE_NORMAL, 20f));
            // Once control passes to the player, the run should have left 5 mushrooms and carried
            // the player past z 49.
            Assert.Equal(5, PRPlayer.mushroomCount);
            Assert.True(player.transform.position.z > 49f);
            Assert.False(GameController.firstTimeToPlay);
        }

        [Fact]
        public void CollectablesAreCountedAndObstaclesCostHealthAndSpeed()
        {
            Load(0, false);
            // The count starts at 99, so a single mushroom brings it to 100. A later game starts
            // invincible, which is why the lives are still 3 after these two props.
            PRPlayer.mushroomCount = 99;
            Host.Frame();
            Assert.Equal(PRPlayer.PlayerState.STATE_INVINCIBLE, player.playerState);
            UnityEngine.Object.Instantiate(platform.props[0], new Vector3(0, 0, 3), Quaternion.identity);
            UnityEngine.Object.Instantiate(platform.props[1], new Vector3(0, 0, 6), Quaternion.identity);
            Assert.True(Host.RunUntil(() => PRPlayer.mushroomCount == 100 && PRPlayer.bambooCount == 1, 6f));
            Assert.Equal(3, PRPlayer.lifeCount);

            Assert.True(Host.RunUntil(() => player.playerState == PRPlayer.PlayerState.STATE_NORMAL, 4f));
            // The wood is placed 3 ahead of the player. The first Travel measures the speed up to
            // the hit and serves as the baseline.
            GameObject wood = (GameObject)UnityEngine.Object.Instantiate(platform.props[2], player.transform.position + new Vector3(0, 0, 3), Quaternion.identity);
            float before = Travel(0.3f);
            Assert.True(Host.RunUntil(() => PRPlayer.lifeTube < 100, 2f));
            // 75 is a loss of 25 from a full tube of 100. After the hit the prop must no longer be
            // able to hit again.
            Assert.Equal(75, PRPlayer.lifeTube);
            Assert.False(wood.GetComponent<PRProp>().CanHit);
            // The next 0.3 seconds must cover under 90% of the baseline. For example, a baseline
            // of 2.0 must drop below 1.8.
            Assert.True(Travel(0.3f) < before * 0.9f);
            Assert.DoesNotContain(Host.Log, l => l.StartsWith("exception"));
        }

        /// <summary>
        /// Distance covered along z over the given time. It is measured as the road's forward
        /// direction.
        /// </summary>
        private float Travel(float seconds)
        {
            float z = player.transform.position.z;
            Host.RunSeconds(seconds);
            return player.transform.position.z - z;
        }

        /// <summary>
        /// From now on the road's props are neither hit nor taken.
        /// </summary>
        private void RunPastProps()
        {
            // Only the prop templates and the first cactus template are changed. Any other source
            // of props keeps its collider.
            foreach (GameObject prop in platform.props)
                prop.GetComponent<BoxCollider>().enabled = false;
            platform.cactusProps[0].GetComponent<BoxCollider>().enabled = false;
        }

        [Fact]
        public void WithoutBambooTheTimeRunsOutThenCountdownThenGameOverWhereTheRightHandOpensTheRechargeView()
        {
            Load(0, false);
            RunPastProps();
            // The wait ends on either board. A run that reaches the distance first then fails
            // promptly at the next assertion instead of waiting out the full 70.
            Assert.True(Host.RunUntil(() => Find<TimeUpBoard>() != null || Find<FinalScoreBoard>() != null, 70f));
            Assert.NotNull(Find<TimeUpBoard>());
            Assert.True(Host.RunUntil(() => Find<CountDownBoard>() != null, 3f));
            Assert.Equal(PRPlayer.PlayerState.STATE_STOP, player.playerState);
            Assert.True(Host.RunUntil(() => Find<GameOverBoard>() != null, 12f));
            Assert.Null(Find<CountDownBoard>());

            Host.RunSeconds(1.5f);
            // Each test that answers a board first waits 1.5 seconds and then plays this frame.
            // The frame uses the extras form as the right-hand gesture.
            Scene.Play(Scene.Body(160, extras: "|33|0;0"));
            Assert.True(Host.RunUntil(() => AndroidActivity.Instance.RechargeViewOpen, 1f));
            Host.RunSeconds(2f);
            // Two seconds after the recharge view opens, the scene is still the game, and the
            // right-hand restart has been recorded.
            Assert.Equal("game", Host.LoadedScene);
            Assert.True(GameController.doneRightHandRestart);
        }

        [Fact]
        public void ReachingTheDistanceShowsTheScoreBoardWhoseRightHandLoadsTheNextLevel()
        {
            Load(0, false);
            // All four distances are cut to 12, so the score board comes within a few seconds of
            // play.
            platform.totalDistancePerScene = new float[] { 12, 12, 12, 12 };
            Assert.True(Host.RunUntil(() => Find<FinalScoreBoard>() != null, 20f));
            Assert.Equal(PRPlayer.PlayerState.STATE_STOP, player.playerState);
            Host.RunSeconds(1.5f);
            Scene.Play(Scene.Body(160, extras: "|33|0;0"));
            Assert.True(Host.RunUntil(() => Host.LoadedScene == "loading", 1f));
            Assert.Equal(1, GameController.levelIndex);
            Assert.DoesNotContain(Host.Log, l => l.StartsWith("exception"));
        }

        [Fact]
        public void InTheMouseVersionTheScoreBoardsNextButtonLoadsTheNextLevel()
        {
            TAGlobal.isMouseVersion = true;
            Load(0, false);
            platform.totalDistancePerScene = new float[] { 12, 12, 12, 12 };
            Assert.True(Host.RunUntil(() => Find<PRNextButton>() != null, 20f));
            Host.RunSeconds(1.5f);
            Transform next = Find<PRNextButton>().transform;
            Assert.Equal("next_button_en", next.GetComponent<tk2dSprite>().CurrentSprite.name);
            // WorldToScreenPoint counts y from the bottom, while Click takes y from the top. With
            // the stub's default height of 720, a point at y 100 is clicked at 620. The 0.5 and
            // 0.2 offset aims inside the button rather than at its origin.
            Vector3 point = Find<PRUImanager>().uiCamera.WorldToScreenPoint(next.position + new Vector3(0.5f, 0.2f, 0));
            Scene.Click(point.x, Screen.height - point.y);
            // The load is checked straight after the click, with no further frames run by the
            // test.
            Assert.Contains("scene loaded: loading", Host.Log);
            Assert.Equal(1, GameController.levelIndex);
        }

        [Fact]
        public void PayingAfterAGameOverRestartsTheFirstLevelWithTwoLives()
        {
            Load(1, false);
            // The lives and the tube are emptied before the first frame, so game over comes
            // without any play. Level 1 is loaded, yet paying must restart level 0.
            PRPlayer.lifeCount = 0;
            PRPlayer.lifeTube = 0;
            Assert.True(Host.RunUntil(() => Find<GameOverBoard>() != null, 12f));
            Host.RunSeconds(1.5f);
            Scene.Play(Scene.Body(160, extras: "|33|0;0"));
            Assert.True(Host.RunUntil(() => AndroidActivity.Instance.RechargeViewOpen, 1f));
            AndroidActivity.Instance.MakePaid();
            Scene.Play(Scene.Body(160));
            Assert.True(Host.RunUntil(() => Host.LoadedScene == "loading", 1f));
            Assert.True(Host.RunUntil(() => Host.LoadedScene == "game", 10f));
            Assert.Equal(0, GameController.levelIndex);
            Host.Frame();
            // The game scene was loaded again, so the player is fetched anew.
            player = Find<PRPlayer>();
            Assert.True(Host.RunUntil(() => player.playerState == PRPlayer.PlayerState.STATE_NORMAL, 6f));
            // The restarted game starts with 2 lives instead of the 3 seen after a plain start.
            Assert.Equal(2, PRPlayer.lifeCount);
        }

        [Fact]
        public void EachLevelsPropFileLoadsIntoGroups()
        {
            // No scene is loaded here. Each loader is built inside Host.Build, and the same
            // expectations must hold for all four levels' files.
            Host.Reset();
            for (int level = 0; level < 4; level++)
            {
                GameController.levelIndex = level;
                PRLoadProp loader = null;
                Host.Build(() => loader = new GameObject("props").AddComponent<PRLoadProp>());
                Assert.Equal(3, loader.propInfoList.Length);
                Assert.Equal(100, loader.groupProbability[0] + loader.groupProbability[1] + loader.groupProbability[2]);
                Assert.Equal(new[] { 3, 2, 2 }, Array.ConvertAll(loader.propInfoList, l => l.Count));
                PropGroup group = (PropGroup)loader.propInfoList[2][0];
                Assert.Equal(5, group.mushCount);
                Assert.Equal(new object[] { "mushroom", "horstone" }, group.contentList.ToArray());
                Assert.Equal(new[] { "middle", "right" }, group.posList);
            }
        }

        [Fact]
        public void RecycledRoadSegmentsReturnToThePoolOfTheirOwnType()
        {
            Load(0, false);
            RunPastProps();
            // Running past z 200 makes the road recycle its segments several times before the
            // names are checked.
            Assert.True(Host.RunUntil(() => player.transform.position.z > 200, 45f));
            int checkedSegments = 0;
            foreach (PRRoadFlag road in UnityEngine.Object.FindObjectsOfType(typeof(PRRoadFlag)))
            {
                // The segment's name has to begin with the name of level1Road at its own typeFlag,
                // followed by "(". A segment of type 2 taken from another type's pool fails this
                // check.
                Assert.StartsWith(platform.level1Road[road.typeFlag].name + "(", road.name);
                checkedSegments++;
            }
            // At least 16 checked segments keeps the loop from passing while finding nothing.
            Assert.True(checkedSegments >= 16);
        }
    }
}
