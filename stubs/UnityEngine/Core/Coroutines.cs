// Stand-in for UnityEngine (engine): coroutine and yield types; EngineHost steps them once per frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Yield types that EngineHost's coroutine loop recognises. Coroutine holds one run's stack of
    /// nested enumerators and what it waits on. WaitForSecondsRealtime starts timing at its first
    /// check, against the host's simulated real clock.
    /// </summary>
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal object Waiting;
        internal double WaitUntil;
        internal int SteppedFrame;
        internal bool Finished;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _seconds;
        private double _waitUntil = -1;

        public WaitForSecondsRealtime(float time)
        {
            _seconds = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (_waitUntil < 0)
                {
                    _waitUntil = Time._realtime + _seconds;
                }
                if (Time._realtime < _waitUntil - 1e-6)
                {
                    return true;
                }
                _waitUntil = -1;
                return false;
            }
        }
    }

    // A subclass (a web request's operation) may override isDone; a coroutine yielding it waits until it is done.
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; protected internal set; }
    }
}
