using UnityEngine;

namespace TalroDor.VSRATE
{
    public static class RateUsManager
    {
        public const string gameCount = "VSRATE.GAME_COUNT";

        /// <summary>
        /// Counts the stages started; every tenth asks for a review through the platform's dialog.
        /// </summary>
        public static void OnNewGameStart()
        {
            int count = PlayerPrefs.GetInt(gameCount, 0) + 1;
            PlayerPrefs.SetInt(gameCount, count);
            if (count % 10 == 0)
            {
                UnityEngine.iOS.Device.RequestStoreReview();
            }
        }
    }
}
