/*
 * Two tests run the Main scene through SceneTest helpers: one checks the continue popup's fade-in,
 * countdown fill and timeout after a missed tap, and the other checks that the target still turns
 * in small steps late in a long run.
 */
using System;
using TalroDor.Ads.Continue;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TweenTests : SceneTest
    {
        [Fact]
        public void PopupTimesOutAfterItsFadeAndFillWhileTheGameStaysPaused()
        {
            Load("Main");
            ClearTutorial();
            Game.successCount = 3;
            Tap(miss: true);
            ContinueScreen screen = ContinueScreen.instance;
            float angle = Game.cibleObject.transform.eulerAngles.z;
            Run("wait 0.25");
            Assert.Equal(1f, screen.canvasGroupAskForContinue.alpha, 3);
            Run("wait 2.8");
            Assert.InRange(screen.imageCountDownPopUpContinue.fillAmount, 0.8f, 0.99f);
            // The target's angle must stay as recorded before the popup.
            Assert.Equal(angle, Game.cibleObject.transform.eulerAngles.z);
            Assert.False(Game.cracks.activeSelf);
            Run("wait 0.3");
            Assert.True(Game.cracks.activeSelf);
        }

        [Fact]
        public void TurningPatternGoesOnAfterItsSequenceEnds()
        {
            PlayerPrefs.SetInt("realLevel", 3);
            Load("Main");
            Transform target = Game.cibleObject.transform;
            float last = target.eulerAngles.z;
            float turned = 0;
            for (int frame = 0; frame < 60 * 20; frame++)
            {
                Engine.Frame();
                // Wraps the angle change into -180..180, so going from 350 to 5 gives
                // (5-350+540)%360-180 = 15.
                float step = (target.eulerAngles.z - last + 540) % 360 - 180;
                Assert.InRange(step, -10f, 10f);
                turned += Math.Abs(step);
                last = target.eulerAngles.z;
                // The reset at frame 1140 leaves only the last 59 frames in the total.
                if (frame == 60 * 19)
                {
                    turned = 0;
                }
            }
            Assert.True(turned > 20);
        }
    }
}
