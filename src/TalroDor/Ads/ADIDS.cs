namespace TalroDor.Ads
{
    /// <summary>
    /// The ad service's ids, set in the scene.
    /// </summary>
    [System.Serializable]
    public class ADIDS
    {
        public string publisherId;
    }
}
