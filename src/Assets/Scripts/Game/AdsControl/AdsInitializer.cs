/*
 * Starts Unity Ads as soon as the object wakes, using the iOS game ID on iPhone players and the
 * Android ID otherwise, and receives the asynchronous result through two listener callbacks that
 * only log it.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsInitializer : MonoBehaviour, IUnityAdsInitializationListener // インスタンス化して使用するインタフェース
{
    [SerializeField]string _androidGameId;
    [SerializeField]string _iOSGameId;
    [SerializeField]bool _testMode = true;

    private string _gameId;

    private void Awake()
    {
        InitializeAds();
    }
    public void InitializeAds()
    {
        // The editor and every non-iPhone platform fall through to the Android ID.
        _gameId = (Application.platform == RuntimePlatform.IPhonePlayer) ? _iOSGameId : _androidGameId;
        Advertisement.Initialize(_gameId, _testMode, this);
        Debug.Log("InitializeAds:" + _gameId);
        
    }
    public void OnInitializationComplete()
    {
        Debug.Log("Unity Ads initialization complete.");
    }

    public void OnInitializationFailed(UnityAdsInitializationError error, string message)
    {
        Debug.Log($"Unity Ads Initialization Failed: {error.ToString()} - {message}");
    }
}
