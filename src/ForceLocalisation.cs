/*
 * Fills a TextMeshPro label with the translation of the key in THERM. It first uses a PlayerPrefs
 * cache stored under "THERM_" plus the key. One second later it asks AALocalizationManager, then
 * writes the result to the cache and the label. A null or empty key leaves the text unchanged.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class ForceLocalisation : MonoBehaviour
{
    public string THERM;
    public TextMeshProUGUI text;
    public string translation;

    private void Awake()
    {
        text = GetComponent<TextMeshProUGUI>();
    }

    private void Start()
    {
        if (THERM == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(THERM))
        {
            return;
        }
        if (text == null)
        {
            text = GetComponent<TextMeshProUGUI>();
        }
        if (text == null)
        {

            return;
        }
        translation = PlayerPrefs.GetString("THERM_" + THERM, string.Empty);
        if (!string.IsNullOrEmpty(translation) && !string.IsNullOrEmpty(THERM) && text != null)
        {
            text.SetText(translation);
        }

        // The delay runs on unscaled time, so the call still fires while Time.timeScale is 0.
        DOVirtual.DelayedCall(1, () =>
        {
            translation = AALocalizationManager.instance.Translate(THERM);

            if (translation != null && !string.IsNullOrEmpty(THERM))
            {
                PlayerPrefs.SetString("THERM_" + THERM, translation);
                if (text != null)
                {
                    text.SetText(translation);
                }
            }
        }).SetUpdate(true);
    }
}
