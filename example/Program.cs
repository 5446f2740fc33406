// Example game for the SDK. Unity is the host and is not rebuilt: this program plays the game's part
// (its menu scene and its calls into the SDK) and the engine's part (frames, the player's input,
// pause and quit) on the UnityEngine stand-in in stubs/.
// Usage: Example <tracking server url> [--android]
using System;
using System.Threading;
using RaldaVo;
using UnityEngine;
using UnityEngine.UI;

namespace RaldaVoExample
{
    /// <summary>
    /// The game's own script: the menu's button handlers, and a bug that throws once in Update.
    /// </summary>
    public class GameMenu : MonoBehaviour
    {
        private string levelName;
        private bool failed;

        public void OnStartClicked() { }

        public void OnOptionsClicked() { }

        void Update()
        {
            if (failed || Time.frameCount < 30) return;
            failed = true;
            Debug.Log("[game] next level: " + levelName.ToUpper());
        }
    }

    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: Example <tracking server url> [--android]");
                return 1;
            }
            bool android = Array.IndexOf(args, "--android") >= 0;
            if (android) Application.platform = RuntimePlatform.Android;
            // The shipped config names the develop server.
            UHNetCommon.UHGatewayHost_DEV = args[0].TrimEnd('/');

            UHMainManager.Get.init();
            UHDataManager.Get.SetUserInfo("player-0042", 1, 2, 30);
            BuildMenuScene();

            Frames(3f, () => Constants.SdkStatus == SDK_STATUS.PLAYING);
            Frames(1f, null);

            Console.WriteLine("[player] taps the Start button, taps empty space, double-taps, swipes right");
            Tap(640, 400);
            Frames(0.5f, null);
            Tap(100, 100);
            Frames(0.5f, null);
            Tap(1000, 150);
            Tap(1000, 150);
            Frames(0.5f, null);
            Press(300, 600);
            Press(600, 600);
            Press(900, 600);
            Release(900, 600);
            Frames(1f, null);

            if (android)
            {
                Console.WriteLine("[engine] app goes to the background for 11 s");
                EngineLoop.Pause(true);
                Frames(0.5f, null);
                Thread.Sleep(11000);
                Console.WriteLine("[engine] app comes back");
                EngineLoop.Pause(false);
                Frames(3f, null);
            }

            Console.WriteLine("[game] quit");
            UHMainManager.Get.Quit();
            // On Android the close goes to the device's service (a stand-in here), which the app
            // does not wait for; elsewhere the SDK quits the app once the close is answered.
            Frames(android ? 1f : float.MaxValue, () => EngineLoop.HasQuit);
            Console.WriteLine("[engine] app ended");
            return 0;
        }

        /// <summary>
        /// The menu scene: a full-screen canvas with a title and, in a plain panel, two buttons.
        /// The game makes the canvas known to the SDK with a UHCanvasEnableChecker.
        /// </summary>
        public static GameObject BuildMenuScene()
        {
            GameObject canvas = NewUIObject("MainMenu", null, 640, 360, Screen.width, Screen.height);
            canvas.AddComponent<Canvas>();
            GameMenu menu = canvas.AddComponent<GameMenu>();
            NewUIObject("Title", canvas, 640, 600, 600, 80).AddComponent<Text>().text = "Example Game";
            GameObject panel = NewUIObject("Panel", canvas, 640, 350, 400, 200);
            AddButton(panel, "StartButton", 400, "Start").AddPersistentListener(menu.OnStartClicked);
            AddButton(panel, "OptionsButton", 300, "Options").AddPersistentListener(menu.OnOptionsClicked);
            canvas.AddComponent<UHCanvasEnableChecker>();
            return canvas;
        }

        static Button.ButtonClickedEvent AddButton(GameObject parent, string name, float y, string label)
        {
            GameObject button = NewUIObject(name, parent, 640, y, 200, 60);
            button.AddComponent<Image>();
            NewUIObject("Label", button, 640, y, 200, 60).AddComponent<Text>().text = label;
            return button.AddComponent<Button>().onClick;
        }

        static GameObject NewUIObject(string name, GameObject parent, float x, float y, float w, float h)
        {
            GameObject o = new GameObject(name, typeof(RectTransform));
            RectTransform t = (RectTransform)o.transform;
            if (parent != null) t.SetParent(parent.transform);
            t.position = new Vector3(x, y);
            t.rect = new Rect(-w / 2, -h / 2, w, h);
            return o;
        }

        public static void Tap(float x, float y)
        {
            Press(x, y);
            Release(x, y);
        }

        public static void Press(float x, float y)
        {
            Input.SetPointer(true, new Vector2(x, y));
            Frames(0.05f, null);
        }

        public static void Release(float x, float y)
        {
            Input.SetPointer(false, new Vector2(x, y));
            Frames(0.05f, null);
        }

        /// <summary>
        /// Runs frames of about 16 ms for the given seconds, or until done says so.
        /// </summary>
        public static void Frames(float seconds, Func<bool> done)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(Math.Min(seconds, 86400));
            while (DateTime.UtcNow < end && !EngineLoop.HasQuit && (done == null || !done()))
            {
                EngineLoop.Step();
                Thread.Sleep(16);
            }
        }
    }
}
