/*
 * Checks the settings side of the Main scene: the gear grid that fans out its buttons, the vibrate
 * toggle and its press animation, the settings panel, the outside links, localised text with its
 * PlayerPrefs cache, the analytics helper and the sprite explosion. LANG is process-wide, so the
 * localisation test restores it in a finally block.
 */
using System;
using System.Linq;
using MoreMountains.NiceVibrations;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SettingsTests : SceneTest
    {
        [Fact]
        public void GearSpreadsTheGridOrderedFirstOnTopAndClosesIt()
        {
            Load("Main");
            GridTopLeftSetCanvasOrder grid = Find<GridTopLeftSetCanvasOrder>();
            // Child canvases are sorted 3, 2, 1 so the first child draws on top; with the grid
            // closed, Vibrate refuses the click.
            Assert.Equal(new[] { 3, 2, 1 }, grid.GetComponentsInChildren<Canvas>().Select(c => c.sortingOrder));
            Assert.Contains("can't click Vibrate", Run("click Vibrate"));
            // 0.15 s into opening the gear image has turned; by 0.4 s the spacing has reached
            // openValue and every group is opaque, and closing brings back closeValue with alpha
            // 0.
            Run("click Gear", "wait 0.15");
            Assert.NotEqual(0f, grid.imageEngrenage.transform.eulerAngles.z);
            Run("wait 0.25");
            Assert.Equal(grid.openValue, grid.grid.spacing.y, 3);
            Assert.All(grid.canvasGroups, g => Assert.Equal(1f, g.alpha, 3));
            Run("click Gear", "wait 0.4");
            Assert.Equal(grid.closeValue, grid.grid.spacing.y, 3);
            Assert.All(grid.canvasGroups, g => Assert.Equal(0f, g.alpha, 3));
        }

        [Fact]
        public void VibrateButtonFlipsTheSettingWithItsIconsAndPresses()
        {
            Load("Main");
            Run("click Gear", "wait 0.4");
            // Vibration starts on; the first click stores VIBRATION 0, hides both side icons,
            // gives a light haptic and shrinks the button.
            Assert.True(ButtonVibrate.isActivate);
            Run("click Vibrate");
            Assert.Equal(0, PlayerPrefs.GetInt("VIBRATION"));
            Assert.False(Named("VibrateLeft").activeSelf || Named("VibrateRight").activeSelf);
            Assert.Equal(HapticTypes.LightImpact, MMVibrationManager.lastHaptic);
            Assert.True(Named("Vibrate").transform.localScale.x < 1);
            // While the press scale is under 1 a second click is refused; after 0.3 s the scale is
            // back to one.
            Assert.Contains("can't click Vibrate", Run("click Vibrate"));
            Run("wait 0.3");
            Assert.Equal(Vector3.one, Named("Vibrate").transform.localScale);
            // The next click turns vibration back on with both icons shown.
            Run("click Vibrate");
            Assert.True(ButtonVibrate.isActivate);
            Assert.True(Named("VibrateLeft").activeSelf && Named("VibrateRight").activeSelf);
            Run("wait 0.3");
            // Turning the grid off and on must not leave the button stuck, so a click still starts
            // the press.
            Named("SettingsGrid").SetActive(false);
            Named("SettingsGrid").SetActive(true);
            Run("click Vibrate");
            Assert.True(Named("Vibrate").transform.localScale.x < 1);
        }

        [Fact]
        public void SettingMenuShowsAndHidesThePanelAndItsInput()
        {
            Load("Main");
            CanvasGroup panel = Named("SettingMenu").GetComponent<CanvasGroup>();
            // Show makes the panel take input and shows its title; Hide drops input at once, and
            // 0.4 s later the title is gone from the screen.
            SettingMenu.Show();
            Assert.Contains("text SettingTitle: Settings", Run("screen"));
            Assert.True(panel.interactable && panel.blocksRaycasts);
            SettingMenu.Hide();
            Assert.False(panel.interactable || panel.blocksRaycasts);
            Assert.DoesNotContain("SettingTitle", Run("wait 0.4", "screen"));
        }

        [Fact]
        public void InstagramAndMoreGamesOpenTheirLinks()
        {
            Load("Main");
            Assert.Contains("[url] https://www.instagram.com/examplestudio/", Run("click Gear", "wait 0.4", "click Instagram"));
            Assert.Contains("[url] http://u3d.as/example", Run("click MoreGames"));
        }

        [Fact]
        public void LocalisedTextShowsItsCacheThenTheSystemLanguage()
        {
            // A cached value shows at once; after 1.1 s a term with a translation replaces it and
            // updates the cache, while MISSING keeps its old cached text.
            PlayerPrefs.SetString("THERM_TAP_TO_PLAY", "cached");
            PlayerPrefs.SetString("THERM_MISSING", "old");
            Load("Main");
            TextMeshProUGUI hint = Game.menuManager.tapToPlay;
            Assert.Equal("cached", hint.text);
            GameObject missing = new GameObject("Missing", typeof(RectTransform));
            missing.AddComponent<TextMeshProUGUI>();
            missing.AddComponent<ForceLocalisation>().THERM = "MISSING";
            Run("wait 1.1");
            Assert.Equal("Tap to play", hint.text);
            Assert.Equal("Tap to play", PlayerPrefs.GetString("THERM_TAP_TO_PLAY"));
            Assert.Equal("old", missing.GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("old", PlayerPrefs.GetString("THERM_MISSING"));

            // LANG acts as the system language here; the old value is restored in finally even
            // when the assert fails.
            string language = Environment.GetEnvironmentVariable("LANG");
            Environment.SetEnvironmentVariable("LANG", "fr_FR.UTF-8");
            try
            {
                Engine.Reset();
                Load("Main");
                Assert.Contains("text TapToPlay: Touchez pour jouer", Run("wait 1", "screen"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("LANG", language);
            }
        }

        [Fact]
        public void AnalyticsCountGameStartsInitialiseOnceAndReportTheTutorialOnce()
        {
            // The second scene load counts game 2 and stores GAME_COUNT 2 without initialising the
            // helper again or making a second one.
            Assert.Contains("[analytics] Game Start fb_description=Game Start, fb_level=1", Load("Main"));
            string again = Run("scene Main", "wait 0.5");
            Assert.Contains("[analytics] Game Start fb_description=Game Start, fb_level=2", again);
            Assert.Equal(2, PlayerPrefs.GetInt(DalmevanHelper.GAME_COUNT));
            Assert.DoesNotContain("[facebook] initialised", again);
            Assert.DoesNotContain("[facebook] app activated", again);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<DalmevanHelper>());
            // Two completions in a row must log the tutorial event only once.
            string tutorial = During(() =>
            {
                DalmevanHelper.instance.OnTutorialCompleted(3);
                DalmevanHelper.instance.OnTutorialCompleted(4);
            });
            Assert.Single(tutorial.Split('\n'), l => l.StartsWith("[analytics] Tutorial Completed"));
        }

        [Fact]
        public void SpriteExplodeBurstsItsPiecesAndResetPutsThemBack()
        {
            Load("Main");
            SpriteExplode explode = Find<SpriteExplode>();
            Vector3 saved = explode.listSprites[0].transform.localPosition;
            // DOExplosion hides the circle; by 0.3 s every piece is out and moved, by 0.8 s all
            // are hidden and back in place, and Reset shows the circle again.
            SpriteExplode.DOExplosion();
            Assert.False(explode.spriteCircle.gameObject.activeSelf);
            Run("wait 0.3");
            Assert.True(explode.listSprites.All(s => s.gameObject.activeSelf));
            Assert.NotEqual(saved, explode.listSprites[0].transform.localPosition);
            Run("wait 0.5");
            Assert.True(explode.listSprites.All(s => !s.gameObject.activeSelf));
            Assert.Equal(saved, explode.listSprites[0].transform.localPosition);
            SpriteExplode.Reset();
            Assert.True(explode.spriteCircle.gameObject.activeSelf);
            Assert.Equal(saved, explode.listSprites[0].transform.localPosition);
        }
    }
}
