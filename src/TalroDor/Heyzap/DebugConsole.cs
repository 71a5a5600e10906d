/*
 * Prints tagged log lines into an on-screen UI Text when useDebugConsole is set and both console
 * references are assigned; otherwise the console object is hidden. Each Log, LogWarning or
 * LogError appends one prefixed line to a kept buffer, and a counter restarts that buffer every
 * few calls. A HeyzapInitializer is required on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.Heyzap
{
    [System.Serializable]
    public class Console
    {
        public GameObject objectToActive;
        public Text textZone;
    }

    [RequireComponent(typeof(HeyzapInitializer))]
    public class DebugConsole : MonoBehaviour
    {
        //SINGLETON
        public static DebugConsole instance;

        [SerializeField]
        public bool useDebugConsole;
        public Console console;

        /// <summary>
        /// Copy of the text shown so far; each log writes this plus the new line to the label and
        /// then reads the result back into it.
        /// </summary>
        private string consoleText;
        private int lineCount;

        private void Awake()
        {
            InitializeConsole();
        }

        private void InitializeConsole()
        {
            instance = this;
            if (useDebugConsole == true
                && console.objectToActive != null
                && console.textZone != null)
            {
                console.objectToActive.SetActive(true);
                console.textZone.text = string.Empty;
            }
            else if (console.objectToActive != null)
            {
                console.objectToActive.SetActive(false);
            }
        }

        public void Log(string text)
        {
            ConsoleCheckLine();

            console.textZone.text = consoleText + "LOG: " + text + "\n";
            consoleText = console.textZone.text;
        }

        public void LogWarning(string text)
        {
            ConsoleCheckLine();

            console.textZone.text = consoleText + "LOG_WARNING: " + text + "\n";
            consoleText = console.textZone.text;
        }

        public void LogError(string text)
        {
            ConsoleCheckLine();

            console.textZone.text = consoleText + "LOG_ERROR: " + text + "\n";
            consoleText = console.textZone.text;
        }

        private void ConsoleCheckLine()
        {
            // The reset sets the counter to 0 even though a line is written right after. As a
            // result, calls 1 to 6 show six lines, call 7 restarts the text with one line, and
            // calls 7 to 13 build up to seven lines before call 14 restarts it.
            lineCount++;

            if (lineCount >= 7)
            {
                consoleText = string.Empty;
                lineCount = 0;
            }
        }
    }
}
