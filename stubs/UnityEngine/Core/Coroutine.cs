// Stand-in for Unity's coroutines and yield instructions (no engine here): run on the host's player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A coroutine keeps a stack of enumerators. Step advances the top one until it yields a wait,
    /// and a yielded enumerator is pushed and run at once. Ready tells the frame loop in which
    /// phase the coroutine may go on. An exception is logged and ends the coroutine.
    /// </summary>
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Fixed, Routine, Async }
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator Root;
        internal string methodName;
        internal Wait wait;
        float until;
        int frame;
        Coroutine other;
        AsyncOperation operation;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; Root = routine; stack.Push(routine); }

        internal bool Ready(Wait phase)
        {
            if (done) return false;
            switch (wait)
            {
                case Wait.Frame: return phase == Wait.Frame && Time.frameCount > frame;
                case Wait.Seconds: return phase == Wait.Frame && Time.time >= until;
                case Wait.Routine: return phase == Wait.Frame && (other == null || other.done);
                case Wait.Async: return phase == Wait.Frame && operation.isDone;
                default: return wait == phase;
            }
        }

        internal void Step()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var cur = top.Current;
                frame = Time.frameCount;
                if (cur is IEnumerator nested) { stack.Push(nested); continue; }
                if (cur is WaitForSeconds w) { wait = Wait.Seconds; until = Time.time + w.seconds; }
                else if (cur is WaitForEndOfFrame) wait = Wait.EndOfFrame;
                else if (cur is WaitForFixedUpdate) wait = Wait.Fixed;
                else if (cur is Coroutine c) { wait = Wait.Routine; other = c; }
                else if (cur is AsyncOperation a) { wait = Wait.Async; operation = a; }
                else wait = Wait.Frame;
                return;
            }
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }
    }
}
