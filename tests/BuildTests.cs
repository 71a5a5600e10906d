/*
 * Checks two GameManager calculations without a scene: nail steps per level and the clamped scale
 * factor. The assembly attribute turns off parallel runs, so the engine, console and PlayerPrefs
 * state the harness shares serve one test at a time.
 */
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class BuildTests : SceneTest
    {
        [Fact]
        public void StepsPerLevelFollowTheBands()
        {
            // From the pairs: level 0 gives 0, 1 to 4 give 5, 5 gives 6, 8 and 10 give 7, 11 and
            // 14 give 8, then one more per three levels from 15 (9) to 27 (13), and 100 stays at
            // 13.
            Assert.Equal(new[] { 0, 5, 5, 6, 7, 7, 8, 8, 9, 10, 11, 12, 13, 13 },
                new[] { 0, 1, 4, 5, 8, 10, 11, 14, 15, 18, 21, 24, 27, 100 }.Select(l => new GameManager().stepForThisLevel(l)));
        }

        [Fact]
        public void ScaleFactorStepsAndClamps()
        {
            // From a fresh start a game over gives 1.07, and from 1.45 it stops at 1.5; level
            // clears lower 1.5 to 1.2 and 1.2 only to 1; assigning 3 reads back 2, so the setter
            // clamps too.
            GameManager.GameOverScaleFactor();
            Assert.Equal(1.07f, GameManager.scaleFactor, 4);
            GameManager.scaleFactor = 1.45f;
            GameManager.GameOverScaleFactor();
            Assert.Equal(1.5f, GameManager.scaleFactor);
            GameManager.LevelClearScaleFactor();
            Assert.Equal(1.2f, GameManager.scaleFactor, 4);
            GameManager.LevelClearScaleFactor();
            Assert.Equal(1f, GameManager.scaleFactor);
            GameManager.scaleFactor = 3;
            Assert.Equal(2f, GameManager.scaleFactor);
        }
    }
}
