/*
 * Labels its button and requests an interstitial ad when clicked.
 */
using TalroDor.Ads;

public class ButtonShowInterstitial : ButtonBase
{
    private void Start()
    {
        SetText("Show Interstitial");
    }

    public override void OnClicked()
    {
        AdsManager.ShowInterstitial();
    }
}
