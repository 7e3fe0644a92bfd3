/*
 * Runs a rewarded-ad gift on a cooldown. A coroutine counts GiftCDTime down once per scaled second
 * and, at zero, shows the ad image and enables the gift button. ShowAd pauses time and plays the
 * ad. A completed view grants one reward, which restarts the 180 s cooldown, doubles game speed,
 * counts the gift and loads the next ad; any other outcome restores the saved time scale.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GiftManager : MonoBehaviour, IUnityAdsLoadListener, IUnityAdsShowListener
{
    public PlayerManager PM;

    [SerializeField] int GiftCDTime = 180;
    public Text GiftCDTime_text;
    [SerializeField] Button GiftButton;

    [SerializeField] string _androidAdUnitId = "Rewarded_Android";

    [SerializeField] Button _showAdButton;

    public GameObject AdsImage;
    string _adUnitId;

    /// <summary>
    /// Set when a reward is granted and cleared only when the cooldown ends, so a second completion
    /// in the same cooldown grants nothing.
    /// </summary>
    bool GiftRewardOnce;
    float TimeScaleBeforeAd;

    void Awake()
    {
        _adUnitId = _androidAdUnitId;
        GiftButton.interactable = false;
    }

    void Start()
    {
        LoadAd();
        StartCoroutine(GiftOpenCount());
    }

    private void Update()
    {
        // Shows the raw remaining count, for example 42s.
        GiftCDTime_text.text = GiftCDTime + "s";
    }

    // Load content to the Ad Unit:
    public void LoadAd()
    {
        Debug.Log("Loading Ad: " + _adUnitId);
        Advertisement.Load(_adUnitId, this);
    }

    // If the ad successfully loads, enable the button:
    public void OnUnityAdsAdLoaded(string adUnitId)
    {
        Debug.Log("Ad Loaded: " + adUnitId);

        if (adUnitId.Equals(_adUnitId))
        {
            _showAdButton.interactable = true;
        }
    }

    // Implement a method to execute when the user clicks the button:
    public void ShowAd()
    {
        // The previous scale is saved so that non-reward outcomes can restore it. While the scale
        // is 0, the WaitForSeconds countdowns here and in GameManager freeze.
        TimeScaleBeforeAd = Time.timeScale;
        Time.timeScale = 0;
        Advertisement.Show(_adUnitId, this);
    }

    // Implement the Show Listener's OnUnityAdsShowComplete callback method to determine if the user gets a reward:
    public void OnUnityAdsShowComplete(string adUnitId, UnityAdsShowCompletionState showCompletionState)
    {
        // The reward branch leaves the time scale alone because GiftReward sets it to 2 through
        // GameManager.
        if (!GiftRewardOnce && adUnitId.Equals(_adUnitId) && showCompletionState.Equals(UnityAdsShowCompletionState.COMPLETED))
        {
            Debug.Log("Unity Ads Rewarded Ad Completed");
            // Grant a reward.
            GiftReward();
            // Load another ad:
            Advertisement.Load(_adUnitId, this);
        }
        else
        {
            Time.timeScale = TimeScaleBeforeAd;
        }
    }

    // Implement Load and Show Listener error callbacks:
    public void OnUnityAdsFailedToLoad(string adUnitId, UnityAdsLoadError error, string message)
    {
        Debug.Log($"Error loading Ad Unit {adUnitId}: {error.ToString()} - {message}");
    }

    public void OnUnityAdsShowFailure(string adUnitId, UnityAdsShowError error, string message)
    {
        Debug.Log($"Error showing Ad Unit {adUnitId}: {error.ToString()} - {message}");
        Time.timeScale = TimeScaleBeforeAd;
    }

    public void OnUnityAdsShowStart(string adUnitId) { }
    public void OnUnityAdsShowClick(string adUnitId) { }

    void OnDestroy()
    {
        // Clean up the button listeners:
        _showAdButton.onClick.RemoveAllListeners();
    }

    IEnumerator GiftOpenCount()
    {
        yield return new WaitForSeconds(1);
        GiftCDTime -= 1;
        // Each tick starts a fresh coroutine rather than looping; from 180 it takes 180 scaled
        // seconds to reach 0.
        if (GiftCDTime > 0)
        {
            StartCoroutine(GiftOpenCount());
        }
        else
        {
            AdsImage.SetActive(true);
            GiftButton.interactable = true;
            GiftRewardOnce = false;
        }
    }

    public void GiftReward()
    {
        GiftRewardOnce = true;
        GiftButton.interactable = false;
        AdsImage.SetActive(false);
        GiftCDTime = 180;
        StartCoroutine(GiftOpenCount());
        PM.LevelUpRandomReward(false);
        GameManager.manager.SetGameTimeSpeedUp();
        GameManager.manager.AddGiftTime();
    }
}
