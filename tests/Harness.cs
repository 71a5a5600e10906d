/*
 * Gives every test class a fresh engine with the example's scenes registered and the console
 * redirected to a buffer, so a test can start a scene, run text commands and read back just the
 * output they caused. Load, Run and During slice the buffer from where it stood before the call,
 * and Tap steps frames one by one until a nail will be in line, then sends the tap command.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using HeyzapInitializer = TalroDor.Heyzap.HeyzapInitializer;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// Resets the engine, builds scenes as the example does and drives them with its commands.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        /// <summary>
        /// Player keeps canClick private, so Tap reads it by reflection to wait until a tap would
        /// be taken.
        /// </summary>
        private static readonly FieldInfo canClick = typeof(Player).GetField("canClick", BindingFlags.NonPublic | BindingFlags.Instance);
        private readonly TextWriter console = Console.Out;
        private readonly StringWriter output = new StringWriter();

        protected SceneTest()
        {
            // Redirected before Reset and Register so everything the engine prints lands in
            // output; Dispose puts the old writer back.
            Console.SetOut(output);
            Engine.Reset();
            Scenes.Register();
        }

        public void Dispose()
        {
            Console.SetOut(console);
        }

        protected string Load(string scene, bool consented = true)
        {
            if (consented)
            {
                PlayerPrefs.SetString(HeyzapInitializer.gdprValue, HeyzapInitializer.gdprIsAccept);
            }
            // With consented, the stored accept skips the consent menu; the half-second wait lets
            // the first frames run, and the output of both is returned.
            return During(() => Engine.Start(scene)) + Run("wait 0.5");
        }

        protected string Run(params string[] commands)
        {
            // The buffer is only appended to, so the text after start is exactly what these
            // commands printed.
            int start = output.GetStringBuilder().Length;
            foreach (string command in commands)
            {
                Program.Execute(command);
            }
            return output.ToString().Substring(start);
        }

        protected string During(Action action)
        {
            int start = output.GetStringBuilder().Length;
            action();
            return output.ToString().Substring(start);
        }

        protected static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        protected static GameObject Named(string name)
        {
            // First throws when no scene object has the name, so a wrong name fails the test here.
            return Engine.SceneObjects().First(g => g.name == name);
        }

        /// <summary>
        /// Looked up on each use, so it follows a reloaded scene.
        /// </summary>
        protected static GameManager Game { get { return Find<GameManager>(); } }

        protected void ClearTutorial()
        {
            // Two taps for the two tutorial nails, then two seconds for the next stage to start.
            Tap();
            Tap();
            Run("wait 2");
        }

        /// <summary>
        /// Waits until the screwdriver can go and a free nail will be in its line when it arrives
        /// (or, with miss, none near it), then taps.
        /// </summary>
        protected string Tap(bool miss = false)
        {
            GameManager game = Game;
            float[] before = Program.FreeNailAngles(game);
            // Gives up after 1800 frames, with the current angles in the message.
            for (int i = 0; i < 1800; i++)
            {
                Engine.Frame();
                float[] now = Program.FreeNailAngles(game);
                // Extrapolates each angle 5.5 frames ahead from its last step: a nail now at 10
                // that was at 12 is predicted at 10 + (-2 × 5.5) = -1, within 2 of the line, so it
                // counts as a hit; when the nail count changed this frame there is no prediction.
                float[] arriving = now.Length == before.Length ? now.Select((a, k) => a + (a - before[k]) * 5.5f).ToArray() : null;
                before = now;
                // Taps only when the player can click and the target is at full scale; a miss
                // needs every predicted nail more than 30 away, a hit any one within 2.
                if (arriving != null && (bool)canClick.GetValue(Find<Player>()) && game.cibleObject.transform.localScale.x == 1
                    && (miss ? arriving.All(a => Math.Abs(a) > 30) : arriving.Any(a => Math.Abs(a) < 2)))
                {
                    return Run("tap", "wait 0.5");
                }
            }
            throw new InvalidOperationException("the target never came in line: " + string.Join(" ", Program.FreeNailAngles(game)));
        }
    }
}
