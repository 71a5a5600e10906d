/*
 * Labels its button and shows the banner ad when clicked.
 */
using TalroDor.Ads;
using UnityEngine;

public class ButtonShowBanner : ButtonBase
{
    private void Start()
    {
        SetText("Show Banner");
    }

    public override void OnClicked()
    {
        AdsManager.ShowBanner();
    }
}
