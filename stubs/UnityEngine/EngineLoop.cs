// Plain stand-in for the Unity engine's UnityEngine API (Unity is the host and is not rebuilt),
// used to build and run the SDK outside Unity.
// EngineLoop is the host side (not Unity API): the example game and the tests drive frames with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static readonly object postLock = new object();
        private static List<KeyValuePair<int, Action>> posted = new List<KeyValuePair<int, Action>>();
        private static volatile int generation;
        private static List<Coroutine> running = new List<Coroutine>();
        private static List<Coroutine> endOfFrame = new List<Coroutine>();
        public static bool HasQuit { get; internal set; }

        public static void Step()
        {
            if (HasQuit) return;
            int gen = generation;
            Time.BeginFrame();
            Input.BeginFrame();
            List<KeyValuePair<int, Action>> actions;
            lock (postLock) { actions = posted; posted = new List<KeyValuePair<int, Action>>(); }
            foreach (KeyValuePair<int, Action> a in actions)
            {
                if (a.Key != generation) continue;
                try { a.Value(); }
                catch (Exception e) { Debug.LogException(e); }
            }

            foreach (GameObject go in GameObject.Snapshot())
            {
                foreach (Component c in go.ComponentSnapshot())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || !mb.enabled || !go.activeInHierarchy) continue;
                    Messages.Send(mb, "Update");
                }
                if (gen != generation) return;
            }

            List<Coroutine> current = running;
            running = new List<Coroutine>();
            foreach (Coroutine c in current)
            {
                if (gen != generation) return;
                if (IsReady(c)) Advance(c);
                else running.Add(c);
            }

            current = endOfFrame;
            endOfFrame = new List<Coroutine>();
            foreach (Coroutine c in current)
            {
                if (gen != generation) return;
                Advance(c);
            }
        }

        public static void Post(Action action)
        {
            if (action == null) return;
            lock (postLock) posted.Add(new KeyValuePair<int, Action>(generation, action));
        }

        public static void Pause(bool paused)
        {
            foreach (GameObject go in GameObject.Snapshot())
                foreach (Component c in go.ComponentSnapshot())
                    Messages.Send(c, "OnApplicationPause", paused);
        }

        public static void Reset()
        {
            lock (postLock) { generation++; posted = new List<KeyValuePair<int, Action>>(); }
            GameObject.ClearRegistry();
            running = new List<Coroutine>();
            endOfFrame = new List<Coroutine>();
            HasQuit = false;
            Input.ResetState();
            Time.ResetState();
            Application.ResetState();
            SceneManager.ResetState();
            Screen.ResetState();
        }

        internal static Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException("routine");
            Coroutine c = new Coroutine(routine);
            Advance(c);
            return c;
        }

        private static bool IsReady(Coroutine c)
        {
            if (c.lastFrame == Time.frameCount) return false;
            Coroutine other = c.waitingOn as Coroutine;
            if (other != null) return other.done;
            AsyncOperation op = c.waitingOn as AsyncOperation;
            if (op != null) return op.isDone;
            if (c.waitingOn is WaitForSeconds) return clock.Elapsed.TotalSeconds >= c.resumeAt;
            return true;
        }

        private static void Advance(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { c.done = true; c.waitingOn = null; return; }
            c.waitingOn = c.routine.Current;
            WaitForSeconds wait = c.waitingOn as WaitForSeconds;
            // WaitForSeconds here waits in real time read from a Stopwatch, unlike Unity, where it
            // waits in scaled game time and so stretches with Time.timeScale.
            if (wait != null) c.resumeAt = clock.Elapsed.TotalSeconds + wait.seconds;
            if (c.waitingOn is WaitForEndOfFrame) endOfFrame.Add(c);
            else running.Add(c);
        }
    }
}
