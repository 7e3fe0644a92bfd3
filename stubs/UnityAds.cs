// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad network; it answers through the listeners as the
// service does: an empty game id fails to initialize, a load before initializing fails, a show of an ad not loaded
// fails, and a loaded ad shows and completes once and must be loaded again.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum UnityAdsInitializationError { INVALID_ARGUMENT }
    public enum UnityAdsLoadError { INITIALIZE_FAILED }
    public enum UnityAdsShowError { NOT_READY }
    public enum UnityAdsShowCompletionState { SKIPPED, COMPLETED, UNKNOWN }

    public interface IUnityAdsInitializationListener
    {
        void OnInitializationComplete();
        void OnInitializationFailed(UnityAdsInitializationError error, string message);
    }

    public interface IUnityAdsLoadListener
    {
        void OnUnityAdsAdLoaded(string placementId);
        void OnUnityAdsFailedToLoad(string placementId, UnityAdsLoadError error, string message);
    }

    public interface IUnityAdsShowListener
    {
        void OnUnityAdsShowFailure(string placementId, UnityAdsShowError error, string message);
        void OnUnityAdsShowStart(string placementId);
        void OnUnityAdsShowComplete(string placementId, UnityAdsShowCompletionState showCompletionState);
    }

    public static class Advertisement
    {
        static bool initialized;
        static readonly HashSet<string> loaded = new HashSet<string>();

        public static void Initialize(string gameId, bool testMode, IUnityAdsInitializationListener initializationListener)
        {
            // Listeners are called at once, inside this call; with Unity Ads, initialization
            // completes later, asynchronously.
            initialized = !string.IsNullOrEmpty(gameId);
            if (initialized)
            {
                initializationListener.OnInitializationComplete();
            }
            else
            {
                initializationListener.OnInitializationFailed(UnityAdsInitializationError.INVALID_ARGUMENT, "Game id is empty");
            }
        }

        public static void Load(string placementId, IUnityAdsLoadListener loadListener)
        {
            if (!initialized)
            {
                loadListener.OnUnityAdsFailedToLoad(placementId, UnityAdsLoadError.INITIALIZE_FAILED, "Ads are not initialized");
                return;
            }
            loaded.Add(placementId);
            loadListener.OnUnityAdsAdLoaded(placementId);
        }

        public static void Show(string placementId, IUnityAdsShowListener showListener)
        {
            if (!loaded.Remove(placementId))
            {
                showListener.OnUnityAdsShowFailure(placementId, UnityAdsShowError.NOT_READY, "Ad is not loaded");
                return;
            }
            // The show always completes here with COMPLETED; with Unity Ads the player may skip,
            // giving SKIPPED.
            showListener.OnUnityAdsShowStart(placementId);
            showListener.OnUnityAdsShowComplete(placementId, UnityAdsShowCompletionState.COMPLETED);
        }
    }
}
