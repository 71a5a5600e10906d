/*
 * Toggles a saved vibration setting and shows the two indicator objects only while it is on and
 * the device supports vibration. The setting is stored in PlayerPrefs under "VIBRATION", where 1
 * means on and an unset key counts as 1. Outside the editor, the object destroys itself on devices
 * without vibration.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ButtonVibrate : MonoBehaviour
{
    public static ButtonVibrate instance;
    public GameObject phone;
    public GameObject vibrateLeft;
    public GameObject vibrateRight;

    private void Awake()
    {
        if(!SystemInfo.supportsVibration && !Application.isEditor)
        {
            Destroy(gameObject);
        }
        instance = this;
    }

    public static bool isActivate
    {
        get
        {
            if (!SystemInfo.supportsVibration)
            {
                return false;
            }

            int value = PlayerPrefs.GetInt("VIBRATION", 1);
            return value == 1;
        }
    }

    private void UpdateState()
    {
        // Any stored value other than 1, including 0, becomes 1, and 1 becomes 0; the indicators
        // are then refreshed.
        int value = PlayerPrefs.GetInt("VIBRATION", 1);
        if (value == 1)
        {
            PlayerPrefs.SetInt("VIBRATION", 0);
        }
        else
        {
            PlayerPrefs.SetInt("VIBRATION", 1);
        }
        SetVisibility();
    }

    public void SetVisibility()
    {
            vibrateLeft.SetActive(isActivate);
            vibrateRight.SetActive(isActivate);
    }

    private void Start()
    {
        SetVisibility();
        if (!SystemInfo.supportsVibration && !Application.isEditor)
        {
            Destroy(gameObject);
        }
    }

    public void OnClicked()
    {
        UpdateState();
    }
}
