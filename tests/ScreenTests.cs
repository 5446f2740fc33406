/*
 * Checks the screen data a game sends: the single screen entry with its object list, and the types
 * and rects of those objects. It also checks that screen and object images are uploaded once and
 * not again after a process restart. A second test checks the URL built for each upload type.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RaldaVo.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void ScreenViewUploadsItsImagesOnceAndNotAgainNextRun()
        {
            using (Game game = new Game())
            {
                Assert.True(game.Start(true));
                Assert.True(game.Until(() => game.Uploads("screens") == 1));
                JToken screen = Game.Entries(Game.Flow(), 4353).Single()["d"];
                JArray objects = (JArray)screen["o"];
                // Objects upload once each, so the number of uploads equals the number of objects
                // in the screen entry.
                Assert.True(game.Until(() => game.Uploads("objects") == objects.Count));

                Assert.Equal("Main_MainMenu", (string)screen["f"]);
                // The canvas and the plain panel have no known type; only buttons get a rect.
                Assert.Equal(new[] { "TEXT", "BUTTON", "TEXT", "BUTTON", "TEXT" }, objects.Select(o => (string)o["t"]));
                string startId = UHUtil.GetObjectID("BUTTON", "StartButton", "Panel", "Main", "OnStartClicked");
                JToken start = objects.Single(o => (string)o["i"] == startId);
                // The rect spans x 540 to 740 and y 290 to 350 in the flow's mirrored space,
                // centered on the tap point (640, 320) used in InteractionTests.
                Assert.Equal(new[] { 540, 290, 200, 60 }, new[] { "l", "t", "w", "h" }.Select(k => (int)start["r"][k]));
                Assert.All(objects.Where(o => (string)o["t"] == "TEXT"), o => Assert.Equal(0, (int)o["r"]["w"]));
                Assert.All(objects, o => Assert.True(UHDataManager.Get.hasObjectInfo((string)o["i"])));

                // After a new process, the info saved in the first run marks the screen and
                // objects as known, so the upload counts stay the same even after two more
                // seconds.
                game.NewProcess();
                Assert.True(game.Start(true));
                Assert.True(game.Until(() => Game.Entries(Game.Flow(), 4353).Count == 1));
                game.Until(() => false, 2f);
                Assert.Equal(1, game.Uploads("screens"));
                Assert.Equal(objects.Count, game.Uploads("objects"));
            }
        }

        [Fact]
        public void EveryUploadTypeWithAFormatGetsAFilledUrl()
        {
            using (Game game = new Game())
            {
                Assert.True(game.Start());
                string json = "";
                string app = game.Url + "/v2/a/test-key/";
                string session = "s/" + UHDataManager.Get.deviceInfo.device_Id + "/" + UHDataManager.Get.sessionInfo.session_Id;
                // Each upload type fills in only the path after the app base; the session path
                // joins device id and session id, and json comes back untouched.
                Assert.Equal(app + "i", UHNetwork.Get.MakeURL(REQEST_TYPE.APPICON_UPLOAD, null, ref json));
                Assert.Equal(app + "g", UHNetwork.Get.MakeURL(REQEST_TYPE.SCREENSHOT_DOWNLOAD, null, ref json));
                Assert.Equal(app + session + "/v", UHNetwork.Get.MakeURL(REQEST_TYPE.SCREENSHOT_UPLOAD_BY_SESSION, null, ref json));
                Assert.Equal(app + "rf/" + UHDataManager.Get.deviceInfo.device_Id, UHNetwork.Get.MakeURL(REQEST_TYPE.REFERRER_TRACKING, null, ref json));
                Assert.Equal("", json);
            }
        }
    }
}
