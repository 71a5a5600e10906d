/*
 * Updates the HUD texts, progress bar and nail icons. Coins are stored in PlayerPrefs under COINS
 * and shown on start and after each AddCoin.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    public TextMeshProUGUI tapToPlay;
    public TextMeshProUGUI score;
    public TextMeshProUGUI bestScore;
    public TextMeshProUGUI level;
    public TextMeshProUGUI levelCompleted;
    public TextMeshProUGUI coins;
    public Image fillAmount;
    public List<Image> nailIcons;
    public Color nailHitColor = new Color(0.5f, 0.5f, 0.5f, 1f);

    private void Start()
    {
        levelCompleted.gameObject.SetActive(false);
        coins.text = PlayerPrefs.GetInt("COINS").ToString();
    }

    public void SetLevel(int level)
    {
        this.level.text = "Level " + level;
    }

    public void SetListNail(int count)
    {
        for (int i = 0; i < nailIcons.Count; i++)
        {
            // With count 3 only icons 0 to 2 are shown, and every icon is reset to white.
            nailIcons[i].gameObject.SetActive(i < count);
            nailIcons[i].color = Color.white;
        }
    }

    public void SetNailHit(int nailHit)
    {
        // Greys the first nailHit icons; values above the icon count stop at the last icon.
        for (int i = 0; i < nailHit && i < nailIcons.Count; i++)
        {
            nailIcons[i].color = nailHitColor;
        }
    }

    public void AddCoin()
    {
        // A missing key reads as 0, so the first coin stores 1.
        int count = PlayerPrefs.GetInt("COINS") + 1;
        PlayerPrefs.SetInt("COINS", count);
        coins.text = count.ToString();
    }

    public void DOAnimFillAmount(float ratio)
    {
        // Killing the running tween first lets the new target replace it.
        fillAmount.DOKill();
        fillAmount.DOFillAmount(ratio, 0.3f);
    }

    /// <summary>
    /// Fills the bar, shows the completed level for a second, then hands on to callback.
    /// </summary>
    public void DOAnimationFillAmountLevelCompleted(int level, TweenCallback callback)
    {
        // Stops any bar tween, fills the bar over 0.3 s, shows the message for 1 s, then hides it
        // and runs callback.
        fillAmount.DOKill();
        fillAmount.DOFillAmount(1, 0.3f).OnComplete(() =>
        {
            levelCompleted.text = "Level " + level + " completed";
            levelCompleted.gameObject.SetActive(true);
            DOVirtual.DelayedCall(1, () =>
            {
                levelCompleted.gameObject.SetActive(false);
                callback();
            });
        });
    }
}
