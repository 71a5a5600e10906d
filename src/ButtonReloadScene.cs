/*
 * Reloads the active scene asynchronously when clicked and subscribes an empty handler to the
 * video interstitial closed event.
 */
using TalroDor.Ads;
using UnityEngine.SceneManagement;

public class ButtonReloadScene : ButtonBase
{
    private void Start()
    {
        SetText("Reload Scene");
    }

    public override void OnClicked()
    {

        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
        
        // Removing before adding keeps repeated clicks from stacking duplicate subscriptions;
        // OnDestroy removes it again.
        AdsManager.OnVideoInterstitialClosed -= OnVideoInterstitialClosed;
        AdsManager.OnVideoInterstitialClosed += OnVideoInterstitialClosed;
    }

    private void OnDestroy()
    {
        AdsManager.OnVideoInterstitialClosed -= OnVideoInterstitialClosed;
    }

    void OnVideoInterstitialClosed()
    {

    }
}
