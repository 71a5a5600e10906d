/*
 * Shows and hides one settings panel through static calls on the last instance that ran Awake.
 * Each call switches the CanvasGroup's interactivity and raycast blocking at once. Alpha changes
 * either instantly or with a 0.3 second fade, and by default Show is instant while Hide fades.
 */
using DG.Tweening;
using UnityEngine;

public class SettingMenu : MonoBehaviour
{
    private static SettingMenu instance;

    private void Awake()
    {
        instance = this;
    }

    public CanvasGroup canvasGroup;

    public static void Show(bool withAnim = false)
    {
        instance.canvasGroup.interactable = true;
        instance.canvasGroup.blocksRaycasts = true;
        if (withAnim == true)
        {
            instance.canvasGroup.DOFade(1, 0.3f);
        }
        else
        {
            // Killing any fade first stops an earlier tween from overwriting the alpha set next.
            instance.canvasGroup.DOKill();
            instance.canvasGroup.alpha = 1;
        }
    }

    public static void Hide(bool withAnim = true)
    {
        instance.canvasGroup.interactable = false;
        instance.canvasGroup.blocksRaycasts = false;
        if (withAnim == true)
        {
            instance.canvasGroup.DOFade(0, 0.3f);
        }
        else
        {
            instance.canvasGroup.DOKill();
            instance.canvasGroup.alpha = 0;
        }
    }
}
