/*
 * On click, asks AdsManager to show a rewarded video and passes a callback that just logs whether
 * it reported success.
 */
using UnityEngine;

namespace TalroDor.Ads.Continue
{
    public class ButtonRewardedVideoGiveCoins : MonoBehaviour
    {
        public int numberOfCoinsToOffer = 500;

        public void OnClicked()
        {
            AdsManager.ShowRewardedVideoGiveCoins(RewardedVideoCallback);
        }

        private void RewardedVideoCallback(bool success)
        {
            print("ButtonRewardedVideoGiveCoins - callback success = " + success);
        }
    }
}
