/*
 * Runs every frame and does two jobs. First it gets the active screen manager from the session
 * manager; once the SDK is PLAYING, it has the screen data refreshed the first time and after
 * every change of active screen. Then it reads mouse button 0 as the pointer, in top-left
 * coordinates. A release farther from its press than the move limit becomes a swipe. Otherwise it
 * becomes a tap or a double tap, hit-tested against the objects of the screen recorded last. Every
 * gesture goes to UHDataManager.SetTabInteraction. init clears the recorded screen and the last
 * tap, so the next playing frame records the screen again.
 */
using UnityEngine;

namespace RaldaVo
{
    /// <summary>
    /// Samples a UGUI game: records the screen when the session opens and whenever the active
    /// screen changes, and turns the pointer into taps, double taps and swipes.
    /// </summary>
    public class UHUISampler : MonoBehaviour
    {
        /// <summary>
        /// Compared against Time.time, which is scaled game time, so a change of time scale
        /// stretches or shrinks this window.
        /// </summary>
        private const float DOUBLE_TAP_TIME = 0.3f;
        // Moves up to this far, times SCREEN_RATE, still count as a tap.
        private const float TAP_MOVE_LIMIT = 30f;

        private const int SWIPE_RIGHT = 1;
        private const int SWIPE_LEFT = 2;
        private const int SWIPE_UP = 3;
        private const int SWIPE_DOWN = 4;

        private bool screenRecorded;
        private UHScreenManager lastScreenManager;
        private Vector2 pressPosition;
        private Vector2 lastTapPosition;
        private float lastTapTime;

        public void init()
        {
            screenRecorded = false;
            lastScreenManager = null;
            // Time.time is never negative, so -1 lies more than DOUBLE_TAP_TIME back, and the
            // first tap after init cannot be a double tap.
            lastTapTime = -1f;
        }

        void Update()
        {
            UHScreenManager activeScreenManager = UHMainManager.Get.SessionMgr.GetActiveScreenManager();
            // A null active screen counts as a change too, so losing a canvas and getting it back
            // refreshes twice.
            if (Constants.SdkStatus == SDK_STATUS.PLAYING && (!screenRecorded || activeScreenManager != lastScreenManager))
            {
                screenRecorded = true;
                lastScreenManager = activeScreenManager;
                UHMainManager.Get.SessionMgr.RefreshScreenData();
            }

            // Positions are measured from the top left of the screen, like the objects' rects.
            Vector2 position = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            // A release with no press seen since init is measured from the default position, the
            // top-left corner.
            if (Input.GetMouseButtonDown(0)) pressPosition = position;
            if (Input.GetMouseButtonUp(0)) OnRelease(position, activeScreenManager);
        }

        private void OnRelease(Vector2 position, UHScreenManager screen)
        {
            // For example, SCREEN_RATE 1.25, from a 1280-pixel long side, gives a limit of 37.5
            // pixels, so a 40-pixel move counts as a swipe.
            float limit = TAP_MOVE_LIMIT * Constants.SCREEN_RATE;
            if (Distance(pressPosition, position) > limit)
            {
                UHDataManager.Get.SetTabInteraction(ActionType.ACTION_INTERACTION_SWIPE, new SwipeInteraction
                {
                    position = ToArray(pressPosition),
                    position2 = ToArray(position),
                    direction = GetDirection(pressPosition, position)
                });
                return;
            }

            // For example, two releases at 1000,150 within 0.3 s make a double tap. The first
            // release has already been sent as a single tap by then.
            bool isDoubleTap = Time.time - lastTapTime <= DOUBLE_TAP_TIME && Distance(lastTapPosition, position) <= limit;
            TabInteraction tap = new TabInteraction { position = ToArray(position), objectId = FindObjectId(screen, position) };
            UHDataManager.Get.SetTabInteraction(isDoubleTap ? ActionType.ACTION_INTERACTION_DOUBLE_TAB : ActionType.ACTION_INTERACTION_TAB, tap);

            // A third tap starts a new tap instead of another double tap.
            lastTapTime = isDoubleTap ? -1f : Time.time;
            // This is stored after single and double taps alike, so the next tap's distance is
            // measured from the latest one.
            lastTapPosition = position;
        }

        private static string FindObjectId(UHScreenManager screen, Vector2 p)
        {
            if (screen == null || screen.screenInfo == null) return null;

            foreach (ObjectInfo o in screen.screenInfo.objectInfos)
            {
                // Left and top edges count as inside, right and bottom edges as outside. Where
                // objects overlap, the first one in list order wins.
                if (p.x >= o.rect.l && p.x < o.rect.l + o.rect.w && p.y >= o.rect.t && p.y < o.rect.t + o.rect.h) return o.objectId;
            }
            return null;
        }

        private static int GetDirection(Vector2 from, Vector2 to)
        {
            float dx = to.x - from.x;
            float dy = to.y - from.y;
            // A diagonal with equal dx and dy counts as horizontal. Since y grows downward here, a
            // positive dy means down.
            if (Mathf.Abs(dx) >= Mathf.Abs(dy)) return dx > 0 ? SWIPE_RIGHT : SWIPE_LEFT;
            return dy > 0 ? SWIPE_DOWN : SWIPE_UP;
        }

        private static float Distance(Vector2 a, Vector2 b)
        {
            return Mathf.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        }

        private static int[] ToArray(Vector2 p)
        {
            // The cast cuts the fraction off, toward zero, so 12.9 becomes 12.
            return new int[] { (int)p.x, (int)p.y };
        }
    }
}
