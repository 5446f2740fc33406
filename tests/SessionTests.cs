/*
 * Covers the session lifecycle against the test server: the open request and what it carries, and
 * host choice by server type. It also covers a session count that persists across restarts, and
 * starting without a config or with a corrupt backup file. The remaining tests check the close
 * sent on quit with its action flow, and user info that is hashed before it is written or sent.
 * Most tests read requests back through game.Received and local state through UHDataManager and
 * UHGameDataSO.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace RaldaVo.Tests
{
    public class SessionTests
    {
        [Fact]
        public void StartOpensTheSessionAtTheServerAndRecordsItsAnswers()
        {
            using (Game game = new Game())
            {
                // Places a screen file the server already holds; after start the SDK must come to
                // know the screen "Known".
                Directory.CreateDirectory(Path.Combine(game.Root, "server", "test-key", "screens"));
                File.WriteAllText(Path.Combine(game.Root, "server", "test-key", "screens", "Known.jpg"), "");
                Game.SetTimeZone("Asia/Seoul");

                Assert.True(game.Start());
                JObject open = game.Received("open").Single();
                Assert.Equal(UHDataManager.Get.deviceInfo.device_Id, (string)open["d"]["i"]);
                Assert.Equal(UHDataManager.Get.sessionInfo.session_Id, (string)open["s"]["i"]);
                Assert.Equal("test-key", (string)open["a"]["k"]);
                Assert.Equal(1, (int)open["s"]["c"]);
                // Asia/Seoul is UTC+9, so this field must read as the nine-hour offset.
                Assert.Equal("09:00:00", (string)open["s"]["o"]);
                // No user info has been set yet, so the user part is null.
                Assert.Equal(JTokenType.Null, open["u"].Type);
                Assert.Equal(4096, (int)Game.Flow()[0]["c"]);
                Assert.True(UHGameDataSO.Get.lastSessionSucessTime > 0);
                Assert.True(game.Until(() => UHDataManager.Get.hasScreenInfo("Known")));
            }
        }

        [Theory]
        [InlineData("DEVELOP")]
        [InlineData("LIVE")]
        public void ServerTypePicksTheHost(string serverType)
        {
            using (Game game = new Game(Game.UGUI_DEVELOP.Replace("DEVELOP", serverType)))
            {
                string other = "http://127.0.0.1:9";
                // Only the host for the chosen type points at the test server, and the other goes
                // to an unreachable port, so a single open shows which host was used.
                UHNetCommon.UHGatewayHost_LIVE = serverType == "LIVE" ? game.Url : other;
                if (serverType == "LIVE") UHNetCommon.UHGatewayHost_DEV = other;

                Assert.True(game.Start());
                Assert.Single(game.Received("open"));
            }
        }

        [Fact]
        public void SessionCountRisesByOneEachStartAndSurvivesARestart()
        {
            using (Game game = new Game())
            {
                Assert.True(game.Start());
                game.NewProcess();
                Assert.True(game.Start());

                // Counts 1 then 2 across NewProcess show that the count survives the restart
                // through PlayerPrefs.
                Assert.Equal(new[] { 1, 2 }, game.Received("open").Select(o => (int)o["s"]["c"]));
                Assert.Equal(2, PlayerPrefs.GetInt(Constants.JALVAVAN_SESSION_COUNT));
            }
        }

        [Fact]
        public void WithoutConfigInitAsksForSetupAndSendsNothing()
        {
            using (Game game = new Game(null))
            {
                Assert.False(game.Start());
                Assert.Contains(game.Logs, l => l.StartsWith("Setup Jalvavan config first"));
                // No key directory on the test server means no request reached it.
                Assert.False(Directory.Exists(Path.Combine(game.Root, "server", "test-key")));
            }
        }

        [Fact]
        public void InitFailureWithAConfigIsLogged()
        {
            using (Game game = new Game())
            {
                // A truncated JSON array in the backup file makes init fail while parsing, which
                // leaves the status at LOADING.
                File.WriteAllText(FilePath.BACKUP_FILE_PATH, "[{\"request\":");
                UHMainManager.Get.init();
                Assert.Equal(SDK_STATUS.LOADING, Constants.SdkStatus);
                Assert.Contains(game.Logs, l => l.Contains("JsonSerializationException"));
            }
        }

        [Fact]
        public void QuitSendsTheCloseWithItsActionFlowThenQuits()
        {
            using (Game game = new Game())
            {
                Assert.True(game.Start());
                Assert.True(game.Quit());

                JObject close = game.Received("close").Single();
                Assert.Equal(UHDataManager.Get.sessionInfo.session_Id, (string)close["d"]["s"]["i"]);
                Assert.Equal(JTokenType.Null, close["d"]["u"].Type);
                // The close carries the flow starting with the 4096 entry, and the local flow is
                // empty once it has been sent.
                Assert.Equal(4096, (int)close["f"][0]["c"]);
                Assert.Empty(Game.Flow());
            }
        }

        [Fact]
        public void UserInfoIsHashedWrittenAndCarriedByLaterRequests()
        {
            using (Game game = new Game())
            {
                Assert.True(game.Start());
                UHDataManager.Get.SetUserInfo("player-7", 1, 2, 33);
                Assert.True(game.Quit());

                // SHA-256 yields 32 bytes, written as 64 hex characters.
                string hash = UHUtil.getHashSha256("player-7");
                Assert.Equal(64, hash.Length);
                string xml = File.ReadAllText(FilePath.USERINFO_FILE_PATH);
                Assert.Contains("i=\"" + hash + "\"", xml);
                Assert.DoesNotContain("player-7", xml);
                // The raw id must appear neither in the saved file nor in any log line.
                Assert.DoesNotContain(game.Logs, l => l.Contains("player-7"));
                JToken user = game.Received("close").Single()["d"]["u"];
                Assert.Equal(hash, (string)user["i"]);
                Assert.Equal(33, (int)user["a"]);
            }
        }
    }
}
