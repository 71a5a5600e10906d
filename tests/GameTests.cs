/*
 * Plays the Main scene through harness taps to check the nail game: the start screen, a tap that
 * drives a nail, stage clears and level ups, misses with and without a continue, coins, the
 * generated level list, nail counts and the saved level. Tap waits for a nail to line up and
 * ClearTutorial taps through the two-nail tutorial, so most tests begin with it and then set
 * successCount to choose the stage.
 */
using System.Linq;
using DG.Tweening;
using Example;
using MoreMountains.NiceVibrations;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameTests : SceneTest
    {
        [Fact]
        public void StartShowsLevelOneBestScoreBlinkingHintAndTwoStillNails()
        {
            // The stored best score must show, and the nails list the same -180 0 after 0.2 s more
            // while the hint's alpha changes, so the hint blinks and the target stands still.
            PlayerPrefs.SetInt("BestScore", 7);
            Load("Main");
            string screen = Run("wait 1", "screen");
            Assert.Contains("text Level: Level 1", screen);
            Assert.Contains("text BestScore: 7", screen);
            Assert.Contains("text TapToPlay: Tap to play", screen);
            Assert.Contains("nails: -180 0", screen);
            float alpha = Game.menuManager.tapToPlay.color.a;
            Assert.Contains("nails: -180 0", Run("wait 0.2", "screen"));
            Assert.NotEqual(alpha, Game.menuManager.tapToPlay.color.a);
        }

        [Fact]
        public void TapDrivesTheNailInLineAndTheTutorialTurnsHalfATurn()
        {
            Load("Main");
            string output = Tap();
            Nail nail = Game.nailList[0].GetComponentInChildren<Nail>();
            Assert.True(nail.valid);
            // A hit nail must end at local y -0.35, turn grey, give a success haptic and a flash,
            // and grey only the first of the nail icons.
            Assert.Equal(-0.35f, nail.transform.localPosition.y, 3);
            Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), nail.m_SpriteRenderer.color);
            Assert.Equal(HapticTypes.Success, MMVibrationManager.lastHaptic);
            Assert.True(SpriteFlash.instance.m_SpriteRenderer.color.a > 0);
            Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), Game.menuManager.nailIcons[0].color);
            Assert.Equal(Color.white, Game.menuManager.nailIcons[1].color);
            Assert.DoesNotContain("Game Over", output);
            // Half a second later the score is 1 and the tap hint is back.
            string screen = Run("wait 0.5", "screen");
            Assert.Contains("text Score: 1", screen);
            Assert.Contains("nails: 0", screen);
            Assert.Contains("text TapToPlay", screen);
        }

        [Fact]
        public void ClearedStageComesBackWithMoreNailsTurning()
        {
            Load("Main");
            ClearTutorial();
            // After the tutorial one stage is done, the target is back at full scale with three
            // free nails, and the bar reads 0.20.
            Assert.Equal(1, Game.successCount);
            Assert.Equal(Vector3.one, Game.cibleObject.transform.localScale);
            Assert.Equal(3, Program.FreeNailAngles(Game).Length);
            Assert.Contains("fill ProgressBar: 0.20", Run("screen"));
            float angle = Game.cibleObject.transform.eulerAngles.z;
            Run("wait 0.3");
            Assert.NotEqual(angle, Game.cibleObject.transform.eulerAngles.z);
        }

        [Fact]
        public void FiveStagesLevelUpFillTheBarAndEaseTheScaleFactor()
        {
            PlayerPrefs.SetFloat("SCALE_FACTOR", 1.5f);
            Load("Main");
            // Taps at most 20 times while still at level 1; the level up stores realLevel 2,
            // resets successCount to 0 and eases the stored 1.5 scale factor to 1.2.
            for (int i = 0; i < 20 && Game.realLevel == 1; i++)
            {
                Tap();
            }
            Assert.Equal(2, PlayerPrefs.GetInt("realLevel"));
            Assert.Equal(0, Game.successCount);
            Assert.Equal(1.2f, GameManager.scaleFactor, 3);
            Assert.Contains("text LevelCompleted: Level 1 completed", Run("wait 0.5", "screen"));
            Assert.Equal(1f, Game.menuManager.fillAmount.fillAmount);
            // After 0.5 s the completed text shows with a full bar; 2.5 s later level 2 starts
            // with an empty bar and three nails again.
            string screen = Run("wait 2.5", "screen");
            Assert.Contains("text Level: Level 2", screen);
            Assert.Contains("fill ProgressBar: 0.00", screen);
            Assert.Equal(3, Program.FreeNailAngles(Game).Length);
        }

        [Fact]
        public void MissWithoutContinueDropsTheTargetAndReloadsWithTheBestScore()
        {
            Load("Main");
            ClearTutorial();
            // A miss at successCount 1 gives no continue: cracks, lose particles, the target
            // rising, a game over event with fb_level=0 and scale factor 1.07.
            Vector3 before = Game.cibleObject.transform.position;
            string output = Tap(miss: true);
            Assert.True(Game.cracks.activeSelf);
            Assert.True(Game.particleLose.isPlaying);
            Assert.True(Game.cibleObject.transform.position.y > before.y);
            Assert.Contains("[analytics] Game Over fb_description=Game Over, fb_level=0", output);
            Assert.Equal(1.07f, GameManager.scaleFactor, 3);
            // A second later the start screen is back with the two tutorial points as best score
            // and a score of 0.
            string screen = Run("wait 1", "screen");
            Assert.Equal(2, PlayerPrefs.GetInt("BestScore"));
            Assert.Contains("text BestScore: 2", screen);
            Assert.Contains("text Score: 0", screen);
            Assert.Contains("nails: -180 0", screen);
        }

        [Fact]
        public void HitCoinBurstsFlashesAndCountsAndAClearedStageClearsCoins()
        {
            Load("Main");
            // The tap must hit the coin placed at (0, 0.9, 0), shown by a heavy haptic instead of
            // success.
            GameObject coin = Game.SpawnCoin(new Vector3(0, 0.9f, 0), Quaternion.identity);
            Tap();
            Assert.Equal(HapticTypes.HeavyImpact, MMVibrationManager.lastHaptic);
            Assert.True(SpriteFlash.instance.m_SpriteRenderer.color.a > 0);
            Run("wait 2");
            Assert.False(coin.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("COINS"));
            Assert.Contains("text Coins: 1", Run("screen"));
            // After 2 s the coin is gone, COINS is 1 and nailHit is back to 0.
            Assert.Equal(0, Game.nailHit);

            // A coin still out when the stage clears must be hidden while its collider stays
            // enabled.
            GameObject other = Game.SpawnCoin(new Vector3(3, 3.5f, 0), Quaternion.identity);
            ClearTutorial();
            Assert.False(other.activeSelf);
            Assert.True(other.GetComponent<Coin>().m_Collider2D.enabled);
        }

        [Fact]
        public void CreateLevelMakesAThousandLevelsByLevelConfig()
        {
            Load("Main");
            var levels = Game.levelManager.levelList;
            // Each of the 1000 levels takes its ease from list by level % 7, so level 10 uses
            // InQuad, and has 2 to 15 nails, no pieces, 15 decal entries and a total distance from
            // 252 to 360.
            Assert.Equal(1000, levels.Count);
            Assert.Equal(new[] { Ease.Linear, Ease.InSine, Ease.OutSine, Ease.InQuad, Ease.OutQuad, Ease.InCubic, Ease.OutCubic }, LevelManager.list);
            Assert.All(levels, l =>
            {
                Assert.Equal(LevelManager.list[l.level % 7], l.easeType);
                Assert.InRange(l.nailNumb, 2, 15);
                Assert.Equal(0, l.pieceNumber);
                Assert.Equal(15, l.decal.Count);
                Assert.InRange(l.distTotal, 252f, 360f);
            });
            Assert.Equal(Enumerable.Range(0, 1000), levels.Select(l => l.level));
        }

        [Fact]
        public void NailCountGrowsWithProgressCapsAtFifteenAndIsTwoInTheTutorial()
        {
            Load("Main");
            // The tutorial has 2 nails; after writing realLevel straight to PlayerPrefs,
            // StartLevel gives 6 for realLevel 3 with successCount 2 and the cap of 15 for
            // realLevel 20.
            Assert.Equal(2, Game.maxNail);
            PlayerPrefs.SetInt("realLevel", 3);
            Game.successCount = 2;
            Game.StartLevel();
            Assert.Equal(6, Game.maxNail);
            Assert.Equal(6, Program.FreeNailAngles(Game).Length);
            PlayerPrefs.SetInt("realLevel", 20);
            Game.StartLevel();
            Assert.Equal(15, Game.maxNail);
        }

        [Fact]
        public void SavedLevelOnlyRises()
        {
            Load("Main");
            // Setting 3 after 5 keeps 5, so the level setter only accepts a rise.
            Game.realLevel = 5;
            Game.realLevel = 3;
            Assert.Equal(5, Game.realLevel);
        }

        [Fact]
        public void MissOffersTheContinueFromSixtyPercentOfTheLevel()
        {
            // successCount 2 still ends the game at once, while 3 keeps the cracks hidden and puts
            // YES on screen.
            Load("Main");
            ClearTutorial();
            Game.successCount = 2;
            Tap(miss: true);
            Assert.True(Game.cracks.activeSelf);

            Load("Main");
            ClearTutorial();
            Game.successCount = 3;
            Tap(miss: true);
            Assert.False(Game.cracks.activeSelf);
            Assert.Contains("button YES", Run("wait 0.5", "screen"));
        }
    }
}
