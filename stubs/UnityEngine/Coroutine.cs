// Stand-in for the Unity engine, which is not rebuilt here: coroutines and yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of the values a coroutine can yield.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>Waits the given seconds of scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        /// <summary>Waits the given seconds of scaled time.</summary>
        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>A running coroutine; yielding it waits until it finishes.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitFor;
        private int yieldFrame;
        private float resumeTime;

        internal bool isDone;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Stop()
        {
            isDone = true;
            stack.Clear();
            owner.coroutines.Remove(this);
        }

        /// <summary>Whether the awaited instruction is over (checked once per frame after Update).</summary>
        internal bool IsReady()
        {
            if (Time.frameCount <= yieldFrame)
            {
                return false;
            }
            switch (waitFor)
            {
                case WaitForSeconds _:
                    return Time.time >= resumeTime;
                case Coroutine c:
                    return c.isDone;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return true;
            }
        }

        /// <summary>Runs the routine (and nested routines) until the next wait or the end.</summary>
        internal void Advance()
        {
            while (!isDone && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    stack.Clear();
                }
                if (isDone)
                {
                    return;
                }
                if (!more)
                {
                    if (stack.Count > 0)
                    {
                        stack.Pop();
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitFor = y;
                yieldFrame = Time.frameCount;
                if (y is WaitForSeconds ws)
                {
                    resumeTime = Time.time + ws.seconds;
                }
                return;
            }
            if (!isDone)
            {
                isDone = true;
                owner.coroutines.Remove(this);
            }
        }
    }
}
