/*
 * Tests that exceptions escaping game code become crash entries in the SDK's action flow, and that
 * logs, errors and SDK traces do not. Each test runs a Game, raises crashes with Faulty or by
 * messages to the SDK's object, then reads the flow, the backup file or what the server kept. Some
 * tests start a second run with NewProcess on the same data folder to check that backed-up closes
 * are resent, and that the backup is cleared only once every resend is answered.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace RaldaVo.Tests
{
    public class CrashTests
    {
        /// <summary>
        /// The "c" value that marks a crash entry; Game.Entries filters the flow on it.
        /// </summary>
        const int CRASH = 20485;

        /// <summary>
        /// Throws from both places the engine loop runs game code: once from Update and once from a
        /// coroutine after its first yield.
        /// </summary>
        class Faulty : MonoBehaviour
        {
            bool failed;

            void Update()
            {
                // Throws on the first frame only, so Update adds exactly one crash; throwing every
                // frame would keep adding entries, and the count of 2 awaited below could be
                // passed over.
                if (failed) return;
                failed = true;
                throw new InvalidOperationException("level data missing");
            }

            public IEnumerator Load()
            {
                // StartCoroutine runs the routine up to this yield at once, so the throw comes on
                // a later frame, from EngineLoop's coroutine step.
                yield return null;
                throw new FileNotFoundException("level.dat");
            }
        }

        [Fact]
        public void ExceptionsEscapingGameUpdatesAndCoroutinesAreRecordedAsCrashes()
        {
            using (Game game = new Game())
            {
                Assert.True(game.Start());
                Faulty faulty = new GameObject("Level").AddComponent<Faulty>();
                faulty.StartCoroutine(faulty.Load());
                // EngineLoop.Step runs every Update before it resumes coroutines, so in the next
                // frame the Update crash becomes entry 0 and the coroutine's FileNotFoundException
                // becomes entry 1.
                Assert.True(game.Until(() => Game.Entries(Game.Flow(), CRASH).Count == 2, 2f));

                JToken[] crashes = Game.Entries(Game.Flow(), CRASH).Select(e => e["d"]).ToArray();
                Assert.Equal("InvalidOperationException: level data missing", (string)crashes[0]["m"]);
                Assert.Contains("Faulty.Update", (string)crashes[0]["s"]);
                Assert.StartsWith("FileNotFoundException", (string)crashes[1]["m"]);
                Assert.True((int)crashes[0]["p"] > 0);
            }
        }

        [Fact]
        public void LogsErrorsAndSdkTracesAreNotCrashes()
        {
            using (Game game = new Game())
            {
                Assert.True(game.Start());
                Debug.Log("loaded");
                Debug.LogError("texture missing");
                // An exception report whose trace points into the Jalvavan code must stay out of
                // the flow, like the plain log and the error above.
                UHDataManager.Get.SetCrashData("NullReferenceException: x", "  at Jalvavan.Plugin.Run()", LogType.Exception);

                Assert.Empty(Game.Entries(Game.Flow(), CRASH));
            }
        }

        [Fact]
        public void AndroidCrashIsRecordedBackedUpAndHandedToThePlugin()
        {
            using (Game game = new Game())
            {
                Application.platform = RuntimePlatform.Android;
                Assert.True(game.Start());
                GameObject sdk = GameObject.Find("Jalvavan");
                // No frames run between these messages and the reads below, so the backup and the
                // crash entry must already be written when the second message returns.
                sdk.SendMessage("SetAndroidCrashMessage", "java.lang.IllegalStateException: boom");
                sdk.SendMessage("SetAndroidCrashstackTrace", "at com.game.MainActivity.onCreate");

                JToken backup = JArray.Parse(File.ReadAllText(FilePath.BACKUP_FILE_PATH)).Single();
                Assert.Equal(UHDataManager.Get.sessionInfo.session_Id, (string)backup["request"]["s"]["i"]);
                JToken crash = Game.Entries(JArray.Parse((string)backup["afString"]), CRASH).Single()["d"];
                Assert.Equal("java.lang.IllegalStateException: boom", (string)crash["m"]);
                Assert.Contains("UHAndroidConnector : handleException", game.Logs);
            }
        }

        [Fact]
        public void FailedCloseIsBackedUpAndResentAtTheNextStart()
        {
            // The gateway is unreachable, so init is called directly rather than Start, which
            // would wait for PLAYING.
            using (Game game = new Game(Game.UGUI_DEVELOP, false))
            {
                UHMainManager.Get.init();
                new GameObject("Level").AddComponent<Faulty>();
                Assert.True(game.Until(() => Game.Entries(Game.Flow(), CRASH).Count == 1, 2f));
                Assert.True(game.Quit());
                string sessionId = UHDataManager.Get.sessionInfo.session_Id;
                Assert.Single(UHGameDataSO.Get.GetResendData());

                // The server comes up before the second run so that its resend can be answered;
                // NewProcess keeps Root, so the first run's backup file is still there.
                game.StartServer();
                game.NewProcess();
                Assert.True(game.Start());
                Assert.True(game.Until(() => !File.Exists(FilePath.BACKUP_FILE_PATH)));

                JObject close = game.Received("close").Single();
                Assert.Equal(sessionId, (string)close["d"]["s"]["i"]);
                Assert.Single(Game.Entries((JArray)close["f"], CRASH));
            }
        }

        [Fact]
        public void ResendQueueIsClearedOnlyOnceEveryResendIsAnswered()
        {
            using (Game game = new Game())
            {
                Assert.True(game.Start());
                foreach (string id in new[] { "first", "second" })
                {
                    // Queues two backups with distinct session ids and writes them to the backup
                    // file, without sending any close.
                    SessionCloseReq req = new SessionCloseReq(0, null, null, new SessionInfo { session_Id = id }, null, null);
                    UHMainManager.Get.SessionMgr.SessionCloseBak = new SessionCloseReqBackup { request = req, afString = "[]" };
                    UHGameDataSO.Get.AddBackupRequest();
                }
                UHGameDataSO.Get.MakeBackupFile();

                game.NewProcess();
                Assert.True(game.Start());
                // After the first SESSION_CLOSE response, the queue and the file must both still
                // exist; they go only once the second resend is answered too.
                Assert.True(game.Until(() => game.Logs.Count(l => l.StartsWith("[Response] Type = SESSION_CLOSE")) == 1));
                Assert.True(UHGameDataSO.Get.hasResendData());
                Assert.True(File.Exists(FilePath.BACKUP_FILE_PATH));
                Assert.True(game.Until(() => !UHGameDataSO.Get.hasResendData()));
                Assert.False(File.Exists(FilePath.BACKUP_FILE_PATH));
                Assert.Equal(2, game.Received("close").Count);
            }
        }

        [Fact]
        public void NonAsciiTextReachesTheServerIntact()
        {
            // "2.0" appears only in app_version_name, so only the version becomes non-ASCII.
            using (Game game = new Game(Game.UGUI_DEVELOP.Replace("2.0", "2.0 β")))
            {
                Assert.True(game.Start());
                Debug.LogException(new IOException("Spielstand fehlt: Größe"));
                Assert.True(game.Quit());

                Assert.Equal("2.0 β", (string)game.Received("open").Single()["a"]["v"]);
                JToken crash = Game.Entries((JArray)game.Received("close").Single()["f"], CRASH).Single()["d"];
                Assert.Equal("IOException: Spielstand fehlt: Größe", (string)crash["m"]);
            }
        }

        [Fact]
        public void FailedPostRetriesItsOwnRequestWhenAnotherOverlapsIt()
        {
            using (Game game = new Game())
            {
                Assert.True(game.Start());
                string status = null;
                // The first request goes to an address where it is expected to fail; the second,
                // to the local server, starts while the first is still pending.
                UHMainManager.Get.StartCoroutine(UHNetwork.Get.Post<UHResponse>("http://127.0.0.1:9", new WWWForm(),
                    res => { status = res.status; return res; }, REQEST_TYPE.SESSION_CLOSE));
                UHMainManager.Get.StartCoroutine(UHNetwork.Get.Post<UHResponse>(game.Url + "/v2/a/test-key/g", new WWWForm(),
                    res => res, REQEST_TYPE.GET_SCREENSHOT_LIST));

                Assert.True(game.Until(() => status != null));
                Assert.Equal("FAIL", status);
            }
        }
    }
}
