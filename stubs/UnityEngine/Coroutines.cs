// Plain stand-in for the Unity engine's UnityEngine API (Unity is the host and is not rebuilt),
// used to build and run the SDK outside Unity.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator routine;
        internal bool done;
        internal object waitingOn;
        internal double resumeAt;
        internal int lastFrame;
        internal Coroutine(IEnumerator routine) { this.routine = routine; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        private volatile bool done;
        public bool isDone { get { return done; } }
        internal void SetDone() { done = true; }
    }
}
