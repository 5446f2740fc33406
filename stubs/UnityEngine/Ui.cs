// Plain stand-in for the Unity engine's UnityEngine API (Unity is the host and is not rebuilt),
// used to build and run the SDK outside Unity.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 a, T1 b);

    public class UnityEvent
    {
        private readonly List<UnityAction> persistent = new List<UnityAction>();
        // Stand-in for the editor's inspector wiring: a persistent listener known by its method name.
        public void AddPersistentListener(UnityAction call) { persistent.Add(call); }
        public int GetPersistentEventCount() { return persistent.Count; }
        public string GetPersistentMethodName(int index) { return persistent[index].Method.Name; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour { }

    public class Image : Graphic { }

    public class Text : Graphic { public string text; }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public class ButtonClickedEvent : UnityEvent { }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name { get { return sceneName; } }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        private static Scene active = new Scene("Main");
        public static event UnityAction<Scene, Scene> activeSceneChanged;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() { return active; }

        internal static void ResetState()
        {
            active = new Scene("Main");
            activeSceneChanged = null;
            sceneLoaded = null;
        }
    }
}
