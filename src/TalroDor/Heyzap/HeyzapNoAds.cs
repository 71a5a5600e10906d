/*
 * Awake shows noAdsGameobject when the inspector flag useNoAds is set and hides it otherwise;
 * calling InitNoAds again reapplies the flag to that object.
 */
using UnityEngine;

namespace TalroDor.Heyzap
{
    public class HeyzapNoAds : MonoBehaviour
    {
        public static bool noAds = false;
        [SerializeField]
        public bool useNoAds;
        public GameObject noAdsGameobject;

        private void Awake()
        {
            InitNoAds();
        }

        public void InitNoAds()
        {
            if (useNoAds == true)
            {
                noAdsGameobject.SetActive(true);
            }
            else
            {
                noAdsGameobject.SetActive(false);
            }
        }

        public void ActiveNoAds()
        {
        }
    }
}
