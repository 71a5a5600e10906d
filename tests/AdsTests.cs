/*
 * Drives the Main and Ads scenes through the harness to check the ad flow: the consent menu and
 * what each answer stores, the location report, the revive offer after a miss with its rewarded
 * video and countdown, the interstitial counter and the no-ads switch, and the Ads scene's test
 * buttons, loading text and debug console. Most checks read the console text that Run and Load
 * return, so they match on the log lines the scene prints.
 */
using System;
using System.Linq;
using Heyzap;
using TalroDor.Ads;
using TalroDor.Ads.Continue;
using UnityEngine;
using Xunit;
using HeyzapInitializer = TalroDor.Heyzap.HeyzapInitializer;
using HeyzapNoAds = TalroDor.Heyzap.HeyzapNoAds;

namespace Tests
{
    public class AdsTests : SceneTest
    {
        /// <summary>
        /// Clears the two-nail tutorial, then sets successCount to 3, the first count that
        /// GameTests shows offering a continue instead of ending the game; one cleared stage fills
        /// the bar to 0.20, so three make 60 percent. The 0.6 s wait after the missing tap lets the
        /// continue prompt come up before the caller clicks.
        /// </summary>
        private string MissAtSixtyPercent()
        {
            Load("Main");
            ClearTutorial();
            Game.successCount = 3;
            return Tap(miss: true) + Run("wait 0.6");
        }

        [Fact]
        public void FirstStartAsksConsentAndStandsStillUntilAccepted()
        {
            // Loading without consent leaves no stored choice, so the menu must open and hold the
            // game at timeScale 0 until a button is pressed.
            Load("Main", consented: false);
            Assert.True(Named("ConsentMenu").activeSelf);
            Assert.Equal(0, Time.timeScale);
            Assert.Contains("[ads] GDPR consent True", Run("click Accept"));
            Assert.Equal(HeyzapInitializer.gdprIsAccept, PlayerPrefs.GetString(HeyzapInitializer.gdprValue));
            Assert.Equal(1, Time.timeScale);
            Assert.False(Named("ConsentMenu").activeSelf);
        }

        [Fact]
        public void DeclineStoresTheChoiceAndLetsTheGameGoOn()
        {
            // The location fix is set before the load, so this shows that declining keeps it from
            // being logged, unlike LocationFixGoesToDemographicsOnlyWhenThereIsOne.
            Engine.Location = new Vector2(48.5f, 2.25f);
            Load("Main", consented: false);
            string declined = Run("click Decline", "wait 0.5");
            Assert.Contains("[ads] GDPR consent False", declined);
            Assert.DoesNotContain("user location", declined);
            Assert.Equal(HeyzapInitializer.gdprIsDecline, PlayerPrefs.GetString(HeyzapInitializer.gdprValue));
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void ValidateNeedsEveryBoxChecked()
        {
            Load("Main", consented: false);
            HeyzapInitializer initializer = Find<HeyzapInitializer>();
            // Each Validate after a single box click must neither log a consent nor turn the
            // button to the valid color, and the menu stays open; only after both boxes are
            // clicked again does the valid color appear.
            Assert.DoesNotContain("GDPR consent", Run("click CheckStatistic", "click Validate"));
            Assert.Equal(initializer.guiGDPR.unValidColor, initializer.guiGDPR.validButtonImage.color);
            Assert.DoesNotContain("GDPR consent", Run("click CheckLocalization", "click Validate"));
            Assert.Equal(initializer.guiGDPR.unValidColor, initializer.guiGDPR.validButtonImage.color);
            Assert.True(Named("ConsentMenu").activeSelf);
            Run("click CheckStatistic", "click CheckLocalization");
            Assert.Equal(initializer.guiGDPR.validColor, initializer.guiGDPR.validButtonImage.color);
            Assert.Contains("[ads] GDPR consent True", Run("click Validate"));
        }

        [Fact]
        public void StoredAcceptOrAutoAcceptSkipTheMenu()
        {
            // Load stores an accept by default, so the menu is skipped; the second load shows that
            // the Ads scene consents on its own with no stored choice.
            Assert.Contains("[ads] GDPR consent True", Load("Main"));
            Assert.False(Named("ConsentMenu").activeSelf);
            Engine.Reset();
            Assert.Contains("[ads] GDPR consent True", Load("Ads", consented: false));
            Assert.False(Named("ConsentMenu").activeSelf);
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void LocationFixGoesToDemographicsOnlyWhenThereIsOne()
        {
            // Without a location fix no user location is logged; with one it is logged as the two
            // coordinates.
            Assert.DoesNotContain("user location", Load("Main"));
            Engine.Reset();
            Engine.Location = new Vector2(48.5f, 2.25f);
            Assert.Contains("[ads] user location 48.5, 2.25", Load("Main"));
        }

        [Fact]
        public void MediationTestAndInstagramLinkOpen()
        {
            Load("Main", consented: false);
            Assert.Contains("[ads] mediation test suite", Run("click MediationTest"));
            Assert.Contains("[url] https://www.instagram.com/examplestudio/?hl=fr", Run("click InstagramLink"));
        }

        [Fact]
        public void WatchedVideoThenCountdownRevivesOnce()
        {
            MissAtSixtyPercent();
            // YES shows the rewarded video; once it is watched the countdown offers Tap to
            // continue.
            Assert.Contains("[ads] showing HZIncentivizedAd", Run("click YES"));
            Assert.Contains("text CountdownText: Tap to continue", Run("ad watched", "screen"));
            // The countdown reads 3 at 0.35 s after its tap and 2 at 0.95 s; 1.2 s later the
            // player is back at (0, -3, 0).
            Run("click CountdownButton", "wait 0.35");
            Assert.Equal("3", ContinueScreen.instance.textCountdown.text);
            Run("wait 0.6");
            Assert.Equal("2", ContinueScreen.instance.textCountdown.text);
            Run("wait 1.2");
            Assert.Equal(new Vector3(0, -3, 0), Find<Player>().transform.position);
            // canRevive is now false, so the next miss breaks the target at once instead of
            // offering a second continue.
            Assert.False(Game.canRevive);
            Assert.False(Game.cracks.activeSelf);
            Assert.Equal(1.07f, GameManager.scaleFactor, 3);
            Tap(miss: true);
            Assert.True(Game.cracks.activeSelf);
        }

        [Fact]
        public void SkippedVideoNoOrNoVideoEndTheGame()
        {
            // A skipped video, a NO, and no video available each end the game with the cracks
            // shown; in the last case the continue prompt keeps alpha 0.
            MissAtSixtyPercent();
            Run("click YES", "ad skipped", "wait 0.1");
            Assert.True(Game.cracks.activeSelf);

            MissAtSixtyPercent();
            Run("click NO", "wait 0.1");
            Assert.True(Game.cracks.activeSelf);

            Load("Main");
            ClearTutorial();
            Game.successCount = 3;
            HZIncentivizedAd.SetAvailable(false);
            Tap(miss: true);
            Assert.True(Game.cracks.activeSelf);
            Assert.Equal(0, ContinueScreen.instance.canvasGroupAskForContinue.alpha);
        }

        [Fact]
        public void EveryThirdStageStartShowsAnInterstitialUnlessNoAds()
        {
            // Expects no ad on the first call, an interstitial on the second, nothing after
            // ResetCounters and two more calls, and nothing while noAds is set.
            Load("Main");
            AdsManager.SHOW_ADS();
            Assert.Contains("no ad on screen", Run("ad watched"));
            AdsManager.SHOW_ADS();
            Assert.Contains("[ads] HZInterstitialAd watched", Run("ad watched"));
            AdsManager.SHOW_ADS();
            AdsManager.ResetCounters();
            AdsManager.SHOW_ADS();
            AdsManager.SHOW_ADS();
            Assert.Contains("no ad on screen", Run("ad watched"));
            // noAds is static and tests run one at a time, so finally clears it again for the
            // tests that follow.
            HeyzapNoAds.noAds = true;
            try
            {
                AdsManager.SHOW_ADS();
                Assert.Contains("no ad on screen", Run("ad watched"));
            }
            finally
            {
                HeyzapNoAds.noAds = false;
            }
        }

        [Fact]
        public void AdsSceneButtonsDoWhatTheySay()
        {
            // The screen dump must list every button label before any button is clicked.
            Load("Ads", consented: false);
            string screen = Run("screen");
            foreach (string label in new[] { "Show Banner", "Hide Banner", "Destroy Banner", "Show Interstitial", "Show Video Interstitial", "Show Rewarded Video", "Rewarded Video Give Coins", "Reload Scene" })
            {
                Assert.Contains(": " + label, screen);
            }
            Assert.Contains("[ads] banner shown", Run("click ShowBanner"));
            Assert.Contains("[ads] banner hidden", Run("click HideBanner"));
            Assert.Contains("[ads] banner destroyed", Run("click DestroyBanner"));
            Assert.Contains("[ads] showing HZInterstitialAd", Run("click ShowInterstitial", "ad skipped"));
            // The handler is removed right after the run, so the counter sees only this one close,
            // which must happen exactly once.
            int closed = 0;
            Action onClosed = () => closed++;
            AdsManager.OnVideoInterstitialClosed += onClosed;
            Run("click ShowVideoInterstitial", "ad watched");
            AdsManager.OnVideoInterstitialClosed -= onClosed;
            Assert.Equal(1, closed);
            Assert.Contains("rewarded video success ? ===> True", Run("click ShowRewardedVideo", "ad watched"));
            Assert.Contains("callback success = False", Run("click GiveCoins", "ad skipped"));
            // The reference taken before the reload must compare equal to null afterwards, and a
            // new ReloadScene button must be listed.
            GameObject before = Named("ReloadScene");
            Run("click ReloadScene", "wait 0.1");
            Assert.True(before == null);
            Assert.Contains("button ReloadScene", Run("screen"));
        }

        [Fact]
        public void LoadingTextCyclesThroughItsDots()
        {
            Load("Ads", consented: false);
            // Samples four times 0.3 s apart; each sample is the Run output followed by the text,
            // and cutting at the last 'L' keeps only the text, since 'Loading' has its only
            // capital L first.
            string[] texts = Enumerable.Range(0, 4).Select(i => Run("wait 0.3") + Named("Loading").GetComponent<UnityEngine.UI.Text>().text).Select(t => t.Substring(t.LastIndexOf('L'))).ToArray();
            // Sorting both sides drops the phase, so any starting point passes as long as all four
            // dot counts are seen.
            Assert.Equal(new[] { "Loading", "Loading.", "Loading..", "Loading..." }.OrderBy(t => t), texts.OrderBy(t => t));
        }

        [Fact]
        public void NoAdsObjectShowsOnlyWithUseNoAds()
        {
            // Off after Load; turning useNoAds on and rerunning InitNoAds must activate the NoAds
            // object.
            Load("Main");
            Assert.False(Named("NoAds").activeSelf);
            HeyzapNoAds noAds = Find<HeyzapNoAds>();
            noAds.useNoAds = true;
            noAds.InitNoAds();
            Assert.True(Named("NoAds").activeSelf);
        }

        [Fact]
        public void DebugConsoleShowsTheAdEventsItKeeps()
        {
            Load("Ads", consented: false);
            Run("click ShowRewardedVideo", "ad watched");
            string text = Named("DebugConsoleText").GetComponent<UnityEngine.UI.Text>().text;
            Assert.Contains("LOG: rewarded incentivized_result_complete", text);
            // The console must hold the rewarded-video result and keep between one and seven
            // non-empty lines.
            Assert.InRange(text.Split('\n', StringSplitOptions.RemoveEmptyEntries).Length, 1, 7);
            Assert.Contains("text DebugConsoleText", Run("screen"));
        }
    }
}
