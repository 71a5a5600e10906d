// Stand-in for the Heyzap ad service (Heyzap): not the service itself, a plain stand-in. An ad it
// shows stays on screen until the host says it was watched or skipped; it prints what it is told.
using System;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        internal static Action<bool> onScreen;

        public static void Start(string publisherId, int options)
        {
            Console.WriteLine("[ads] started with publisher " + publisherId);
        }

        public static void SetGdprConsent(bool isGdprConsentGiven)
        {
            Console.WriteLine("[ads] GDPR consent " + isGdprConsentGiven);
        }

        public static void ShowMediationTestSuite()
        {
            Console.WriteLine("[ads] mediation test suite");
        }

        /// <summary>
        /// The host's side: the ad on screen ends, watched to its end or closed early.
        /// </summary>
        public static bool EndAd(bool watched)
        {
            Action<bool> end = onScreen;
            onScreen = null;
            end?.Invoke(watched);
            return end != null;
        }

        internal static void Reset()
        {
            onScreen = null;
            HZInterstitialAd.Clear();
            HZVideoAd.Clear();
            HZIncentivizedAd.Clear();
        }
    }

    public class HZFullScreenAd<T>
    {
        public delegate void AdDisplayListener(string state, string tag);

        private static AdDisplayListener listener;
        private static bool available;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        /// <summary>
        /// An ad is ready at once and "available" is reported before Fetch returns, with no fetch
        /// failure; Heyzap fetches over the network and reports the result later.
        /// </summary>
        public static void Fetch()
        {
            available = true;
            Tell("available");
        }

        /// <summary>
        /// Set by Fetch and spent by Show; a test may set it to have no ad ready.
        /// </summary>
        public static bool IsAvailable()
        {
            return available;
        }

        public static void SetAvailable(bool isAvailable)
        {
            available = isAvailable;
        }

        public static void Show()
        {
            if (!available)
            {
                Tell("failed");
                return;
            }
            available = false;
            Console.WriteLine("[ads] showing " + typeof(T).Name);
            HeyzapAds.onScreen = watched =>
            {
                Console.WriteLine("[ads] " + typeof(T).Name + (watched ? " watched" : " skipped"));
                if (typeof(T) == typeof(HZIncentivizedAd))
                {
                    Tell(watched ? "incentivized_result_complete" : "incentivized_result_incomplete");
                }
                Tell("hide");
            };
            Tell("show");
        }

        internal static void Clear()
        {
            listener = null;
            available = false;
        }

        private static void Tell(string state)
        {
            listener?.Invoke(state, "default");
        }
    }

    public class HZInterstitialAd : HZFullScreenAd<HZInterstitialAd>
    {
    }

    public class HZVideoAd : HZFullScreenAd<HZVideoAd>
    {
    }

    public class HZIncentivizedAd : HZFullScreenAd<HZIncentivizedAd>
    {
    }

    public class HZBannerShowOptions
    {
        public const string POSITION_BOTTOM = "bottom";
        public string Position = POSITION_BOTTOM;
    }

    public static class HZBannerAd
    {
        /// <summary>
        /// This only prints; Heyzap would fetch and display a banner ad here.
        /// </summary>
        public static void ShowWithOptions(HZBannerShowOptions showOptions)
        {
            Console.WriteLine("[ads] banner shown at " + showOptions.Position);
        }

        public static void Hide()
        {
            Console.WriteLine("[ads] banner hidden");
        }

        public static void Destroy()
        {
            Console.WriteLine("[ads] banner destroyed");
        }
    }

    public static class HZDemographics
    {
        public static void SetUserLocation(float latitude, float longitude, float horizAccuracy, float vertAccuracy, float altitude, double timestamp)
        {
            Console.WriteLine("[ads] user location " + latitude + ", " + longitude);
        }
    }
}
