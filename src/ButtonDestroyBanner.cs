/*
 * Labels its button and destroys the banner ad when clicked.
 */
using TalroDor.Ads;

public class ButtonDestroyBanner : ButtonBase
{
    private void Start()
    {
        SetText("Destroy Banner");
    }

    public override void OnClicked()
    {
        AdsManager.DestroyBanner();
    }
}
