/*
 * Labels its button and hides the banner ad when clicked.
 */
using TalroDor.Ads;

public class ButtonHideBanner : ButtonBase
{
    private void Start()
    {
        SetText("Hide Banner");
    }

    public override void OnClicked()
    {
        AdsManager.HideBanner();
    }
}
