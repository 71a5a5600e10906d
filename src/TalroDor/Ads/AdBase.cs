/*
 * Exposes the ad IDs of an AdsManager looked up on each access.
 */
using UnityEngine;

namespace TalroDor.Ads
{
    public class AdBase : MonoBehaviour
    {
        public ADIDS adIds
        {
            get
            {
                return FindObjectOfType<AdsManager>().adIds;
            }
        }
    }
}
