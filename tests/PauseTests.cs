/*
 * Exercises what the SDK does when the engine pauses and resumes. On Android the pause is handed,
 * with the action data, to a timer in the Android connector, and the resume either stops that
 * timer or, after a long pause, opens a fresh session. On desktop a pause sends the close and
 * quits. The last two tests cover a pause before play has started, and an NGUI configuration where
 * no screen sampling is set up.
 */
using System.Threading;
using RaldaVoExample;
using UnityEngine;
using Xunit;

namespace RaldaVo.Tests
{
    public class PauseTests
    {
        [Fact]
        public void AndroidPauseHandsTheCloseToTheServiceAndALongPauseOpensANewSession()
        {
            using (Game game = new Game())
            {
                // The platform is set before Start so that the Android pause path applies.
                Application.platform = RuntimePlatform.Android;
                Assert.True(game.Start(true));
                Assert.True(game.Until(() => Game.Entries(Game.Flow(), 4353).Count == 1));
                EngineLoop.Pause(true);
                Assert.True(game.Until(() => game.Logs.Contains("UHAndroidConnector : initTimer"), 2f));
                Assert.Contains("UHAndroidConnector : setActionData", game.Logs);

                // A real 10.1-second sleep makes this pause long, whereas the 0.2-second pause in
                // the next test counts as quick.
                Thread.Sleep(10100);
                EngineLoop.Pause(false);
                Assert.True(game.Until(() => game.Received("open").Count == 2));
                var opens = game.Received("open");
                // The second open carries a session count one higher and a new session id, and no
                // close reaches the server because the Android side took it over.
                Assert.Equal((int)opens[0]["s"]["c"] + 1, (int)opens[1]["s"]["c"]);
                Assert.NotEqual((string)opens[0]["s"]["i"], (string)opens[1]["s"]["i"]);
                Assert.Equal(2, PlayerPrefs.GetInt(Constants.JALVAVAN_SESSION_COUNT));
                Assert.Single(Game.Entries(Game.Flow(), 4353));
                Assert.Empty(game.Received("close"));
            }
        }

        [Fact]
        public void AndroidQuickResumeStopsTheTimerAndOpensNoSession()
        {
            using (Game game = new Game())
            {
                Application.platform = RuntimePlatform.Android;
                Assert.True(game.Start());
                EngineLoop.Pause(true);
                game.Until(() => false, 0.2f);
                EngineLoop.Pause(false);
                game.Until(() => false, 1f);

                Assert.Contains("UHAndroidConnector : stopTimer", game.Logs);
                Assert.Single(game.Received("open"));
            }
        }

        [Fact]
        public void DesktopPauseSendsTheCloseAndQuits()
        {
            using (Game game = new Game())
            {
                Assert.True(game.Start());
                EngineLoop.Pause(true);
                Assert.True(game.Until(() => EngineLoop.HasQuit));
                Assert.Single(game.Received("close"));
            }
        }

        [Fact]
        public void PauseBeforePlayingDoesNothing()
        {
            // Passing false and calling only init leaves the game set up but not playing, so the
            // pause must not close a session.
            using (Game game = new Game(Game.UGUI_DEVELOP, false))
            {
                UHMainManager.Get.init();
                EngineLoop.Pause(true);
                game.Until(() => false, 0.5f);
                Assert.DoesNotContain("UHSessionManager : SetSessionClose", game.Logs);
            }
        }

        [Fact]
        public void NguiGameGetsNoSamplerNorScreenAndRefreshCallsItsHandler()
        {
            using (Game game = new Game(Game.UGUI_DEVELOP.Replace("UGUI", "NGUI")))
            {
                Assert.True(game.Start(true));
                UHSessionManager session = UHMainManager.Get.SessionMgr;
                int calls = 0;
                session.refreshNguiScreenHandler += () => calls++;
                // On an NGUI game, RefreshScreenData calls the registered handler once, and with
                // no sampler no screen entry is recorded.
                session.RefreshScreenData();

                Assert.Equal(1, calls);
                Assert.Null(UHMainManager.Get.GetComponent<UHUISampler>());
                Assert.Null(session.GetActiveScreenManager());
                Assert.Empty(Game.Entries(Game.Flow(), 4353));
            }
        }
    }
}
