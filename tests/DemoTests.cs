using UnityEngine;
using Xunit;

namespace Tests
{
    public class DemoTests : SceneTest
    {
        [Fact]
        public void DemoSpawnsTextsRollsTheCameraAndPushesTheSphere()
        {
            Load("Demo");
            string screen = Run("wait 1.5", "screen", "bogus");
            Assert.Equal(12, screen.Split("text New Game Object: @").Length - 1);
            Assert.Contains("camera roll: 20.0", screen);
            Assert.True(Named("Sphere").transform.position.z > 1);
            Assert.Contains("unknown command", screen);
        }
    }
}
