/*
 * Labels its button and shows a rewarded video when clicked, logging the boolean result passed to
 * the callback.
 */
using TalroDor.Ads;
using System;
using UnityEngine;

public class ButtonShowRewardedVideo : ButtonBase
{
    static Action<bool> fc;

    private void Start()
    {
        SetText("Show Rewarded Video");
    }

    public override void OnClicked()
    {
        AdsManager.ShowRewardedVideo((obj) => {
            Debug.Log("rewarded video success ? ===> " + obj);
        });
    }
}
