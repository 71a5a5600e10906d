/*
 * Drives a scene from the command line and standard input. Arguments choose the prefs file, an
 * optional location and the scene, and the chosen scene is then started and run for one frame.
 * After that, each input line is one command that Execute echoes and runs, most of them followed
 * by a frame. Click and Screen inspect the live scene through Engine.SceneObjects. Screen also
 * reports the Images listed in Scenes.fills, a list shared with the scene builders.
 */
using System;
using System.Globalization;
using System.Linq;
using BeautifyEffect;
using Heyzap;
using MoreMountains.NiceVibrations;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Plays the engine's part: loads a scene, runs its frames and takes typed commands.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // These defaults apply when no argument overrides them. Any argument that is not an
            // option becomes the scene name, so with several the last one wins.
            string scene = "Main";
            string prefs = "playerprefs.txt";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--prefs")
                {
                    // The option takes the following argument as its value, and the pre-increment
                    // makes the loop skip over it.
                    prefs = args[++i];
                }
                else if (args[i] == "--location")
                {
                    // The value is two comma-separated numbers read with the invariant culture, so
                    // "1.5,-2" gives (1.5, -2) whatever the machine's locale.
                    float[] fix = args[++i].Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                    Engine.Location = new Vector2(fix[0], fix[1]);
                }
                else
                {
                    scene = args[i];
                }
            }
            // Prefs are loaded before any scene starts, and the builders are registered before
            // Engine.Start looks the scene up by name.
            PlayerPrefs.Load(prefs);
            Scenes.Register();
            Engine.Start(scene);
            Engine.Frame();
            string line;
            // Execute returns false only for quit, which ends the loop as end of input does;
            // Engine.Quit runs in both cases.
            while ((line = Console.ReadLine()) != null && Execute(line))
            {
            }
            Engine.Quit();
        }

        /// <summary>
        /// Runs one typed command; false for quit.
        /// </summary>
        public static bool Execute(string line)
        {
            // Splits into at most two parts, so "click Play Button" gives the command "click" and
            // the argument "Play Button". A blank line leaves both empty and lands in the
            // unknown-command branch.
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length > 0 ? words[0] : string.Empty;
            string argument = words.Length > 1 ? words[1] : string.Empty;
            Console.WriteLine("> " + line.Trim());
            switch (command)
            {
                case "quit":
                    return false;
                case "wait":
                    Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                    break;
                case "tap":
                    Engine.Press();
                    Engine.Frame();
                    break;
                case "click":
                    Click(argument);
                    Engine.Frame();
                    break;
                case "ad":
                    // Only the argument "watched" ends the ad as watched; any other text ends it
                    // as not watched.
                    if (!HeyzapAds.EndAd(argument == "watched"))
                    {
                        Console.WriteLine("no ad on screen");
                    }
                    Engine.Frame();
                    break;
                case "screen":
                    Screen();
                    break;
                case "scene":
                    SceneManager.LoadScene(argument);
                    Engine.Frame();
                    break;
                default:
                    Console.WriteLine("unknown command");
                    break;
            }
            return true;
        }

        private static void Click(string name)
        {
            // When names repeat, the first active object with a Button in SceneObjects order is
            // the one clicked.
            GameObject go = Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy && g.GetComponent<Button>() != null);
            Button button = go?.GetComponent<Button>();
            // The click is refused when no such button exists, when it is not interactable, or
            // when a CanvasGroup on the object or any ancestor blocks interaction. Otherwise its
            // listeners are invoked directly.
            if (button == null || !button.interactable || Ancestors(go).Any(t => t.GetComponent<CanvasGroup>() != null && !t.GetComponent<CanvasGroup>().interactable))
            {
                Console.WriteLine("can't click " + name);
                return;
            }
            button.onClick.Invoke();
        }

        private static Transform[] Ancestors(GameObject go)
        {
            return go.transform.SelfAndAncestors().ToArray();
        }

        private static void Screen()
        {
            // Objects under a CanvasGroup with alpha 0.01 or less are left out together with their
            // children, such as the settings panel built with alpha 0.
            foreach (GameObject go in Engine.SceneObjects().Where(g => g.activeInHierarchy && Ancestors(g).All(t => t.GetComponent<CanvasGroup>() == null || t.GetComponent<CanvasGroup>().alpha > 0.01f)))
            {
                // TextMeshPro text is preferred over legacy Text, which is preferred over
                // TextMesh. Line breaks print as " | " so each entry stays on one line.
                string text = go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<Text>()?.text ?? go.GetComponent<TextMesh>()?.text;
                if (!string.IsNullOrEmpty(text))
                {
                    Console.WriteLine("text " + go.name + ": " + text.Replace("\n", " | "));
                }
                if (go.GetComponent<Button>() != null)
                {
                    Console.WriteLine("button " + go.name + (go.GetComponent<Button>().interactable ? "" : " (not interactable)"));
                }
                if (Scenes.fills.Contains(go.GetComponent<Image>()))
                {
                    Console.WriteLine("fill " + go.name + ": " + go.GetComponent<Image>().fillAmount.ToString("F2", CultureInfo.InvariantCulture));
                }
            }
            GameManager gameManager = UnityEngine.Object.FindObjectOfType<GameManager>();
            if (gameManager != null)
            {
                Console.WriteLine("nails: " + string.Join(" ", FreeNailAngles(gameManager).Select(a => (int)Math.Round(a))));
                Console.WriteLine("haptic: " + MMVibrationManager.lastHaptic);
            }
            CameraAnimator cameraAnimator = UnityEngine.Object.FindObjectOfType<CameraAnimator>();
            if (cameraAnimator != null)
            {
                Console.WriteLine("camera roll: " + cameraAnimator.transform.eulerAngles.z.ToString("F1", CultureInfo.InvariantCulture));
            }
            SphereAnimator sphere = UnityEngine.Object.FindObjectOfType<SphereAnimator>();
            if (sphere != null)
            {
                Console.WriteLine("sphere z: " + sphere.transform.position.z.ToString("F2", CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// The free nails on the target, as angles from the screwdriver's line below its centre.
        /// </summary>
        public static float[] FreeNailAngles(GameManager gameManager)
        {
            Vector3 center = gameManager.cibleObject.transform.position;
            // Keeps active nails whose Nail is not valid and measures each from the target's
            // centre. Atan2(x, -y) gives 0 straight below, 90 to the right and 180 straight above,
            // so the sorted result runs from -180 to 180.
            return gameManager.nailList.Where(n => n.gameObject.activeInHierarchy)
                .Select(n => n.GetComponentInChildren<Nail>()).Where(n => !n.valid)
                .Select(n => n.transform.position - center)
                .Select(v => (float)(Math.Atan2(v.x, -v.y) * 180 / Math.PI)).OrderBy(a => a).ToArray();
        }
    }
}
