/*
 * Wraps the ad service behind static calls backed by one persistent instance. Awake starts the
 * service, registers display listeners for interstitials, videos and rewarded videos, and fetches
 * one of each. The listeners fetch again after each kind hides. A rewarded request stores one
 * callback, which the rewarded listener consumes on a result state. SHOW_ADS counts stage starts
 * to space interstitials out. Log forwards messages to the DebugConsole when one exists.
 */
using System;
using Heyzap;
using TalroDor.Heyzap;
using UnityEngine;

namespace TalroDor.Ads
{
    public class AdsManager : MonoBehaviour
    {
        public ADIDS adIds;

        public static event Action OnVideoInterstitialClosed;

        /// <summary>
        /// SINGLETON, kept across scene loads; a later copy destroys itself.
        /// </summary>
        private static AdsManager instance;

        private bool init;
        private int showAdsCount;
        private Action<bool> rewardedVideoCallback;

        private void Awake()
        {
            // A copy built on a later scene load destroys itself before starting the service
            // again, so the first instance's counter and callback survive.
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);

            HeyzapAds.Start(adIds.publisherId, HeyzapAds.FLAG_NO_OPTIONS);
            HZInterstitialAd.SetDisplayListener(OnInterstitialState);
            HZVideoAd.SetDisplayListener(OnVideoState);
            HZIncentivizedAd.SetDisplayListener(OnRewardedVideoState);
            HZInterstitialAd.Fetch();
            HZVideoAd.Fetch();
            HZIncentivizedAd.Fetch();
            // IsInit reports true only once the instance has passed start, listeners and fetches.
            init = true;
        }

        public static bool IsInit()
        {
            return instance != null && instance.init;
        }

        public static bool IsReadyRewardedVideo()
        {
            return IsInit() && HZIncentivizedAd.IsAvailable();
        }

        public static void ShowBanner()
        {
            Log("banner show");
            HZBannerAd.ShowWithOptions(new HZBannerShowOptions());
        }

        public static void HideBanner()
        {
            Log("banner hide");
            HZBannerAd.Hide();
        }

        public static void DestroyBanner()
        {
            Log("banner destroy");
            HZBannerAd.Destroy();
        }

        public static void ShowInterstitial()
        {
            HZInterstitialAd.Show();
        }

        public static void ShowVideoAds()
        {
            HZVideoAd.Show();
        }

        /// <summary>
        /// Calls back true when the video was watched to its end, false when it was closed early
        /// or none was ready.
        /// </summary>
        public static void ShowRewardedVideo(Action<bool> callback)
        {
            if (!IsReadyRewardedVideo())
            {
                Log("rewarded not ready");
                callback?.Invoke(false);
                return;
            }
            // Only one callback is held, so a second request before the first result replaces the
            // first.
            instance.rewardedVideoCallback = callback;
            HZIncentivizedAd.Show();
        }

        public static void ShowRewardedVideoRevive(Action<bool> callback)
        {
            ShowRewardedVideo(callback);
        }

        public static void ShowRewardedVideoGiveCoins(Action<bool> callback)
        {
            ShowRewardedVideo(callback);
        }

        /// <summary>
        /// Called at each stage start: every third call shows an interstitial, unless no-ads is on.
        /// </summary>
        public static void SHOW_ADS()
        {
            if (!IsInit())
            {
                return;
            }
            instance.showAdsCount++;
            // Counts 3, 6, 9 and so on show an interstitial. With no-ads on, the count still rises
            // but nothing is shown.
            if (instance.showAdsCount % 3 == 0 && !HeyzapNoAds.noAds)
            {
                ShowInterstitial();
            }
        }

        public static void ResetCounters()
        {
            if (instance != null)
            {
                // After a reset, the next interstitial comes on the third SHOW_ADS call.
                instance.showAdsCount = 0;
            }
        }

        private static void OnInterstitialState(string state, string tag)
        {
            Log("interstitial " + state);
            if (state == "hide")
            {
                HZInterstitialAd.Fetch();
            }
        }

        private static void OnVideoState(string state, string tag)
        {
            Log("video " + state);
            if (state == "hide")
            {
                OnVideoInterstitialClosed?.Invoke();
                HZVideoAd.Fetch();
            }
        }

        private static void OnRewardedVideoState(string state, string tag)
        {
            Log("rewarded " + state);
            if (state == "incentivized_result_complete" || state == "incentivized_result_incomplete" || state == "failed")
            {
                // The callback is cleared before it runs, so a later result state finds null and
                // calls nothing. Only the complete state passes true.
                Action<bool> callback = instance.rewardedVideoCallback;
                instance.rewardedVideoCallback = null;
                callback?.Invoke(state == "incentivized_result_complete");
            }
            else if (state == "hide")
            {
                // Hide only fetches the next rewarded video; it reports no result.
                HZIncentivizedAd.Fetch();
            }
        }

        private static void Log(string text)
        {
            // Messages are dropped when no DebugConsole exists.
            if (DebugConsole.instance != null)
            {
                DebugConsole.instance.Log(text);
            }
        }
    }
}
