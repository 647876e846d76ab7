// Stand-in for the Facebook SDK: initialisation and the app-activation event.
using System;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Action onInitComplete)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Debug.Log("facebook activate app");

        static void ResetState() => IsInitialized = false;
    }
}
