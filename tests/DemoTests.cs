/*
 * Runs the Demo scene to check its benchmark spawner, camera roll and sphere push, and that an
 * unknown command is reported.
 */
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
            // Splitting on the spawn label gives one more piece than there are labels, so 12
            // spawned texts are expected.
            Assert.Equal(12, screen.Split("text New Game Object: @").Length - 1);
            Assert.Contains("camera roll: 20.0", screen);
            Assert.True(Named("Sphere").transform.position.z > 1);
            Assert.Contains("unknown command", screen);
        }

        [Fact]
        public void TextMeshSpawnsDrawWithTheFontsMaterial()
        {
            // Engine.Start without Load's half-second wait lets SpawnType and TheFont be set
            // before any frame runs.
            Engine.Start("Demo");
            TMPro.Examples.Benchmark03 benchmark = Find<TMPro.Examples.Benchmark03>();
            benchmark.SpawnType = 1;
            benchmark.TheFont = new Font();
            Run("wait 0.1");
            TextMesh[] texts = UnityEngine.Object.FindObjectsOfType<TextMesh>();
            Assert.Equal(12, texts.Length);
            Assert.All(texts, t => Assert.Same(benchmark.TheFont.material, t.GetComponent<Renderer>().sharedMaterial));
        }
    }
}
