/*
 * Animates a Loading label by cycling its trailing dots every 0.3 seconds while the object is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.Ads
{
    public class TextLoading : MonoBehaviour
    {
        Text text;

        private void Awake()
        {
            // Needs a Text on the same object; the coroutine started in OnEnable writes to it.
            text = GetComponent<Text>();
        }

        /// <summary>
        /// Started on every enable, as OnDisable stops it.
        /// </summary>
        private void OnEnable()
        {
            StartCoroutine(ChangeText());
        }

        void OnDisable()
        {
            StopAllCoroutines();
        }

        System.Collections.IEnumerator ChangeText()
        {
            // The count cycles 0, 1, 2, 3 and back to 0, showing one, two, three and then no dots,
            // so a full cycle takes 1.2 seconds.
            var count = 0;
            while (true)
            {
                if (count == 0)
                {
                    text.text = "Loading.";
                    count = 1;
                }
                else if (count == 1)
                {
                    text.text = "Loading..";
                    count = 2;
                }
                else if (count == 2)
                {
                    text.text = "Loading...";
                    count = 3;
                }
                else if (count == 3)
                {
                    text.text = "Loading";
                    count = 0;
                }

                // WaitForSeconds uses scaled time, so the animation stalls while Time.timeScale is
                // 0.
                yield return new WaitForSeconds(0.3f);
            }
        }
    }
}
