using UnityEngine;

public class WorldBuilder : MonoBehaviour
{
    public static WorldBuilder instance;

    /// <summary>
    /// The first one is kept across scene loads, so GameManager switches it on only once.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
