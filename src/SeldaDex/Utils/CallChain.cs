using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SeldaDex.Utils
{
    /// <summary>
    /// Calls queued with Call run in order in a coroutine of the behaviour that started the
    /// chain, on the next frame.
    /// </summary>
    public class CallChain
    {
        private readonly Queue<Action> steps = new Queue<Action>();

        /// <summary>
        /// Starts the coroutine that will run the queued calls.
        /// </summary>
        public CallChain(MonoBehaviour behaviour)
        {
            behaviour.StartCoroutine(RunSteps());
        }

        /// <summary>
        /// Queues a call and returns the chain for the next one.
        /// </summary>
        public CallChain Call(Action action)
        {
            steps.Enqueue(action);
            return this;
        }

        private IEnumerator RunSteps()
        {
            yield return null;
            while (steps.Count > 0)
            {
                steps.Dequeue()();
            }
        }
    }
}
