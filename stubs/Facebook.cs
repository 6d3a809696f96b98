// Stands in for the Facebook Unity SDK's FB entry point. No network: Init marks the SDK
// initialised and calls back onInitComplete at once; ActivateApp only prints. Reset clears it.
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            Debug.Log("[Facebook] Init");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Debug.Log("[Facebook] ActivateApp");

        static FB() { EngineLoop.Resetting += () => IsInitialized = false; }
    }
}
