/*
 * Drives a running game with synthetic taps, presses and releases, then checks the action flow
 * that results. It checks which interaction codes appear and in what order, which object a tap
 * hit, and the recorded points of a swipe. Codes narrows a flow to the three interaction codes so
 * that other entries do not disturb the order checks. The last test calls the data store directly
 * to see how removing the last tap treats a mixed flow.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using RaldaVoExample;
using Xunit;

namespace RaldaVo.Tests
{
    public class InteractionTests
    {
        const int TAP = 8193, DOUBLE_TAP = 8194, SWIPE = 8195;

        /// <summary>
        /// Keeps only tap, double-tap and swipe codes, in flow order; entries with any other code,
        /// such as the 4353 entry waited for below, are dropped.
        /// </summary>
        static int[] Codes(JArray flow)
        {
            return flow.Select(e => (int)e["c"]).Where(c => c == TAP || c == DOUBLE_TAP || c == SWIPE).ToArray();
        }

        [Fact]
        public void TapsDoubleTapsAndSwipesEnterTheFlowInOrder()
        {
            using (Game game = new Game())
            {
                Assert.True(game.Start(true));
                // Waiting for the 4353 entry first means input is sent only once the game is
                // running and recording.
                Assert.True(game.Until(() => Game.Entries(Game.Flow(), 4353).Count == 1));

                Program.Tap(640, 400);
                // A predicate that is never true turns Until into a plain half-second wait, which
                // keeps separate taps from merging into a double tap.
                game.Until(() => false, 0.5f);
                Program.Tap(100, 100);
                game.Until(() => false, 0.5f);
                Program.Tap(1000, 150);
                // Two taps at one point with no wait between them give one DOUBLE_TAP and no extra
                // TAP in the expected sequence.
                Program.Tap(1000, 150);
                game.Until(() => false, 0.5f);
                Program.Press(300, 600);
                Program.Press(900, 600);
                Program.Release(900, 550);

                JArray flow = Game.Flow();
                Assert.Equal(new[] { TAP, TAP, DOUBLE_TAP, SWIPE }, Codes(flow));
                JToken[] taps = Game.Entries(flow, TAP).Select(e => e["d"]).ToArray();
                Assert.Equal(UHUtil.GetObjectID("BUTTON", "StartButton", "Panel", "Main", "OnStartClicked"), (string)taps[0]["o"]);
                // Recorded y is mirrored as 720 minus y, so 400 becomes 320, 600 becomes 120 and
                // 550 becomes 170; the swipe starts at the first press, not the second, and ends
                // at the release.
                Assert.Equal(new[] { 640, 320 }, taps[0]["p"].Select(p => (int)p));
                Assert.Equal(JTokenType.Null, taps[1]["o"].Type);
                JToken swipe = Game.Entries(flow, SWIPE).Single()["d"];
                Assert.Equal(new[] { 300, 120 }, swipe["p"].Select(p => (int)p));
                Assert.Equal(new[] { 900, 170 }, swipe["t"].Select(p => (int)p));
                Assert.Equal(1, (int)swipe["i"]);
            }
        }

        [Fact]
        public void AMovePastTheThresholdIsASwipeAndNotATap()
        {
            using (Game game = new Game())
            {
                Assert.True(game.Start());
                // A 25-pixel move still counts as a tap while a 40-pixel move counts as a swipe,
                // so the threshold lies between the two.
                Program.Press(100, 100);
                Program.Release(125, 100);
                game.Until(() => false, 0.5f);
                Program.Press(100, 100);
                Program.Release(100, 60);

                JArray flow = Game.Flow();
                Assert.Equal(new[] { TAP, SWIPE }, Codes(flow));
                Assert.Equal(4, (int)Game.Entries(flow, SWIPE).Single()["d"]["i"]);
            }
        }

        [Fact]
        public void RemoveLastTabActionRemovesTheLastTapOnly()
        {
            using (new Game(Game.UGUI_DEVELOP, false))
            {
                UHGameDataSO data = UHGameDataSO.Get;
                data.init();
                // It is called on an empty flow first and must neither fail nor leave anything
                // behind.
                data.RemoveLastTabAction();
                data.AddActionData(new ActionFlowModel(TAP, 1));
                data.AddActionData(new ActionFlowModel(TAP, 2));
                data.AddActionData(new ActionFlowModel(SWIPE, 3));
                // The later tap (t = 2) goes even though a swipe follows it; flow[0] keeping t = 1
                // shows which tap was dropped.
                data.RemoveLastTabAction();

                JArray flow = Game.Flow();
                Assert.Equal(new[] { TAP, SWIPE }, Codes(flow));
                Assert.Equal(1, (int)flow[0]["t"]);
            }
        }
    }
}
