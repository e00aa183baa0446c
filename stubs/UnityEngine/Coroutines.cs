// Stand-in for UnityEngine's coroutines and yield instructions (the engine is absent here): stepped by the frame loop in Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>A running coroutine; yield it from another coroutine to wait for it to finish.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { None, NextFrame, Seconds, RealSeconds, EndOfFrame, Custom, Child }

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        readonly List<Coroutine> waiters = new List<Coroutine>();

        Wait wait;
        int yieldFrame;          // frame in which the routine last yielded
        double resumeTime;       // for WaitForSeconds (scaled) / WaitForSecondsRealtime (unscaled)
        int endOfFrameFrame;     // first frame whose end-of-frame step may resume it
        IEnumerator custom;      // CustomYieldInstruction (or other IEnumerator-like waits polled each frame)
        Coroutine child;

        Coroutine() { }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, Coroutine parent)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            owner.m_Coroutines.Add(c);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        internal void Stop()
        {
            if (done) return;
            Finish(false);
        }

        void Finish(bool resumeWaiters)
        {
            done = true;
            owner.m_Coroutines.Remove(this);
            if (child != null) child.waiters.Remove(this);
            child = null;
            Coroutine[] ws = waiters.ToArray();
            waiters.Clear();
            foreach (Coroutine w in ws)
            {
                if (w.done || w.child != this) continue;
                w.child = null;
                // A finished child resumes its parent at once; a stopped one leaves it waiting forever, as in Unity.
                if (resumeWaiters) w.Step(); else w.wait = Wait.Child;
            }
        }

        /// <summary>Runs the routine to its next yield and records what it waits for.</summary>
        internal void Step()
        {
            if (done) return;
            if (owner.isDestroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy) { Finish(false); return; }
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e)
            {
                Engine.Report(e);
                Finish(true);
                return;
            }
            if (done) return; // stopped from inside the routine
            if (!more) { Finish(true); return; }
            Await(routine.Current);
        }

        void Await(object y)
        {
            yieldFrame = Time.frameCount;
            custom = null;
            switch (y)
            {
                case null:
                    wait = Wait.NextFrame;
                    break;
                case WaitForSeconds s:
                    wait = Wait.Seconds;
                    resumeTime = Time.timeD + s.m_Seconds;
                    break;
                case WaitForSecondsRealtime r:
                    wait = Wait.RealSeconds;
                    resumeTime = Time.unscaledTimeD + r.waitTime;
                    break;
                case WaitForEndOfFrame _:
                    wait = Wait.EndOfFrame;
                    endOfFrameFrame = Engine.phase == Engine.Phase.Idle || Engine.phase >= Engine.Phase.EndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                    break;
                case Coroutine other:
                    WaitFor(other);
                    break;
                case CustomYieldInstruction cy:
                    wait = Wait.Custom;
                    custom = cy;
                    break;
                case IEnumerator nested:
                    WaitFor(Start(owner, nested, this));
                    break;
                default:
                    // AsyncOperation (already done here) and anything else: resume next frame.
                    wait = Wait.NextFrame;
                    break;
            }
        }

        void WaitFor(Coroutine other)
        {
            if (other == null || other.done) { wait = Wait.NextFrame; return; }
            wait = Wait.Child;
            child = other;
            other.waiters.Add(this);
        }

        /// <summary>Called by the frame loop in the coroutine step (endOfFrame false) and the end-of-frame step (true).</summary>
        internal void Tick(bool endOfFrame)
        {
            if (done) return;
            if (owner.isDestroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy) { Finish(false); return; }
            if (endOfFrame)
            {
                if (wait == Wait.EndOfFrame && Time.frameCount >= endOfFrameFrame) Step();
                return;
            }
            if (Time.frameCount <= yieldFrame) return; // never resumes in the frame (step) where it yielded
            switch (wait)
            {
                case Wait.NextFrame: Step(); break;
                case Wait.Seconds: if (Time.timeD + 1e-6 >= resumeTime) Step(); break;
                case Wait.RealSeconds: if (Time.unscaledTimeD + 1e-6 >= resumeTime) Step(); break;
                case Wait.Custom:
                    bool keep;
                    try { keep = custom.MoveNext(); }
                    catch (Exception e) { Engine.Report(e); Finish(true); return; }
                    if (!keep) Step();
                    break;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Base for waits that poll keepWaiting once a frame.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until = -1;
        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.unscaledTimeD + waitTime;
                if (Time.unscaledTimeD + 1e-6 < until) return true;
                until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public override bool keepWaiting { get { return predicate(); } }
    }

    /// <summary>Loads here finish at once, so an operation is always done.</summary>
    public class AsyncOperation : YieldInstruction
    {
    }
}
