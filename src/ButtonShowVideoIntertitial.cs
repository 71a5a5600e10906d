/*
 * Labels its button and requests a video ad from AdsManager when clicked.
 */
using TalroDor.Ads;

public class ButtonShowVideoIntertitial : ButtonBase
{
    private void Start()
    {
        SetText("Show Video Interstitial");
    }

    public override void OnClicked()
    {
        AdsManager.ShowVideoAds();
    }
}
