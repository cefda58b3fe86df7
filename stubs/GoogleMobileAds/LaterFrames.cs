// Shared by the services' stand-ins (ads, purchasing, native plugins): runs a callback on a later engine
// frame from a hidden behaviour's coroutine, as the real services answer asynchronously.
using System;
using System.Collections;
using UnityEngine;

namespace Stubs.Services
{
    internal class LaterFrames : MonoBehaviour
    {
        static LaterFrames runner;

        public static void Run(Action action, int frames = 1)
        {
            if (runner == null)
                runner = new GameObject("ServiceCallbacks").AddComponent<LaterFrames>();
            runner.StartCoroutine(After(action, frames));
        }

        static IEnumerator After(Action action, int frames)
        {
            for (int i = 0; i < frames; i++)
                yield return null;
            action();
        }
    }
}
