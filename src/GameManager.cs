/*
 * Runs one round of the nail-and-target game. Start fills fixed pools of nails and coins, then
 * StartLevel works out how many nails the round allows and passes the pooled nail list to
 * CibleManager to lay out the target. Progress is kept in PlayerPrefs: realLevel only grows, the
 * best score is stored when beaten, and a scale factor is held between 1 and 2. GameOver acts only
 * once health is 0 or less: it tweens the target and reloads the Main scene when the tween ends.
 * Coins are handed out in turn from their pool.
 */
using cibleManager;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using DG.Tweening;
using System;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;
using TalroDor.Ads;
using TalroDor.VSRATE;
using TMPro;

/// <summary>
/// Pairs a circle with its background so that both are shown or hidden together; both references
/// must be assigned before SetActive is called.
/// </summary>
[System.Serializable]
public class LevelDesign
{
    [SerializeField] public GameObject circle;
    [SerializeField] public GameObject background;

    public void SetActive(bool active)
    {
        circle.SetActive(active);
        background.SetActive(active);
    }
}

public class GameManager : MonoBehaviour {

    /// <summary>
    /// Set back to true at every StartLevel.
    /// </summary>
    [HideInInspector] public bool canRevive = true;
    [HideInInspector] public bool gameStart = true;
    /// <summary>
    /// Recomputed by StartLevel and kept within 1 to 15, or set to 2 on the first level.
    /// </summary>
    [HideInInspector] public int maxNail = 10;
    /// <summary>
    /// Total steps of all levels before realLevel; it is passed to layout and reported on game
    /// over.
    /// </summary>
    public int realCount = 0;

    public List<LevelDesign> levelDesigns;
    public FracturedObject fracturedObject;
    public bool DEBUG = false;
    public bool isiphoneX = false;
    /// <summary>
    /// When true, StartLevel resets the fractured object's chunks and their visited flags.
    /// </summary>
    public static bool doExplosionEnd = false;
    public MenuManager menuManager;
    public SpriteExplode spriteExplode;

    public int nailHit = 0;

    [Header("Screwdriver")]
    public int health = 1;
    [HideInInspector] public int actualScore = 0;

    private GameObject nailTouch;
    private ParticleSystem PSH;
    private IEnumerator stopVisEnum;

    public LevelManager levelManager;
    public int successCount = 0;
    public GameObject playerObject;
    public Transform raycastStart;
    public GameObject particleHitNail;
    [Header("Nail")] public Transform nailListTransform;
    public GameObject nailPrefab;
    public float visTimeLose = 0.2f;
    public float visSpeed = 2f;
    [Header("Cible")]
    public CibleManager cibleManager;
    public GameObject cracks;
    public GameObject cibleObject;
    [HideInInspector] public List<Transform> nailList;
    public ParticleSystem particleLose;
    [Header("Coin")] public Transform coinList;
    public GameObject coin;
    int maxCoin = 10;
    int sens;

    /// <summary>
    /// Read from PlayerPrefs with a default of 1; the setter writes only larger values, so at level
    /// 5 setting 3 is ignored and setting 6 is saved at once.
    /// </summary>
    public int realLevel
    {
        get
        {
            return PlayerPrefs.GetInt("realLevel", 1);
        }

        set
        {
            if (value > realLevel)
            {
                PlayerPrefs.SetInt("realLevel", value);
                PlayerPrefs.Save();
            }
        }
    }
    /// <summary>
    /// Fraction of the current level's steps completed; the 1f factors force float division, so
    /// level 5 (6 steps) with 3 successes gives 0.5.
    /// </summary>
    public float ratio
    {
        get
        {
            return (1f * successCount / (1f * stepForThisLevel(realLevel)));
        }
    }


    /// <summary>
    /// Step count rises by one per band of levels: 5 for levels 1 to 4, 6 for 5 to 7, and so on up
    /// to 13 from level 27; level 0 gives 0, and negative levels fall into the first band.
    /// </summary>
    public int stepForThisLevel(int level)
    {
        if (level == 0)
            return 0;
        if (level <= 4)
            return 5;
        if (level <= 7)
            return 6;
        if (level <= 10)
            return 7;
        if (level <= 14)
            return 8;
        if (level <= 17)
            return 9;
        if (level <= 20)
            return 10;
        if (level <= 23)
            return 11;
        if (level <= 26)
            return 12;

        return 13;
    }

    /// <summary>
    /// Outside the editor DEBUG is forced off whatever the inspector says; the world builder object
    /// is switched on only when no WorldBuilder instance exists yet.
    /// </summary>
    private void Awake()
    {
        if (!Application.isEditor)
        {
            DEBUG = false;
        }
        this.isiphoneX = false;

        AAUtils.InitFrameRate();
        if (WorldBuilder.instance == null)
        {
            m_WorldBuilder.SetActive(true);
        }
        DOFogGame();
    }

    /// <summary>
    /// Saving here writes values that were set without Save, such as BestScore and SCALE_FACTOR.
    /// </summary>
    private void OnDisable()
    {
        PlayerPrefs.Save();
    }

    private void OnDestroy()
    {
        PlayerPrefs.Save();
    }

    public static void DOFogGame()
    {
    }

    public static void DOFogWoldBuilder(float z)
    {
    }

    /// <summary>
    /// Pools are filled before StartLevel because StartLevel hides the pooled nails and passes
    /// nailList on for layout. The tap-to-play prompt shows only on the very first level. The loop
    /// then waits one frame at a time until DalmevanHelper exists.
    /// </summary>
    IEnumerator Start()
    {
        PoolObject();
        PoolCoin();
        menuManager.tapToPlay.gameObject.SetActive(successCount == 0 && realLevel == 1);
        StartLevel();
        menuManager.bestScore.text = PlayerPrefs.GetInt("BestScore").ToString();

        // Fades the prompt to 0.25 alpha over 0.5 s and back, forever (-1 loops, yoyo).
        menuManager.tapToPlay.DOFade(0.25f, 0.5f).SetLoops(-1, LoopType.Yoyo);

        while (DalmevanHelper.instance == null)
        {
            yield return null;
        }

        if (DalmevanHelper.instance != null)
        {
            DalmevanHelper.instance.OnNewGameStart();
        }

        SpriteExplode.Reset();
    }

    #region PUBLIC METHOD
    /// <summary>
    /// isSuccess is true when a new level follows a cleared one, and only then is RateUsManager
    /// notified.
    /// </summary>
    public void StartLevel(bool isSuccess = false)
    {
        if (isSuccess)
        {
            RateUsManager.OnNewGameStart();
        }

        this.canRevive = true;

        AdsManager.SHOW_ADS();

        isFistLevel = successCount == 0 && realLevel == 1;

        SpriteExplode.Reset();


        if (doExplosionEnd)
        {
            fracturedObject.ResetChunks();
            fracturedObject.ResetAllChunkVisitedFlags();
        }

        // Written without Save, so it persists through OnDisable or OnDestroy.
        if (PlayerPrefs.GetInt("BestScore") < actualScore)
        {
            PlayerPrefs.SetInt("BestScore", actualScore);
        }

        // Example: level 3 with 2 successes gives 6 nails; level 14 with 3 successes gives 18,
        // which is clamped to 15. The first level then overrides the result with 2.
        maxNail = 1 + successCount + realLevel;
        if (maxNail > 15)
        {
            maxNail = 15;
        }
        // Reached only when the sum is below 1, as with negative counts.
        if (maxNail < 1)
            maxNail = 1;

        if (this.isFistLevel)
        {
            maxNail = 2;
        }

        menuManager.SetLevel(realLevel);
        // Hides every pooled nail so that layout starts from an empty set.
        if (nailList.Count != 0)
            for (int i = 0; i < nailList.Count; i++)
            {
                nailList[i].gameObject.SetActive(false);
            }
        nailHit = 0;
        int maxStep = 0;
        // Sums the steps of earlier levels, so realLevel 3 gives 5 + 5 = 10.
        for (int i = 1; i < realLevel; i++)
        {
            maxStep += stepForThisLevel(i);
        }
        realCount = maxStep;
        maxStep = realLevel - 1;
        // The absolute step index realCount + successCount picks the layout.
        CibleManager.instance.InstNail(cibleObject, nailList, levelManager, realCount + successCount, maxNail, isFistLevel);
        menuManager.SetListNail(maxNail);
    }
    #endregion

    #region SCALE FACTOR

    /// <summary>
    /// Each loss adds 0.07, capped at 1.5 here although the setter allows up to 2; for example 1.47
    /// becomes 1.54, which is capped to 1.5.
    /// </summary>
    public static void GameOverScaleFactor()
    {
        scaleFactor += 0.07f;
        if (scaleFactor > 1.5f)
        {
            scaleFactor = 1.5f;
        }
    }

    public static void SucccessInLevelScaleFactor()
    {
    }


    /// <summary>
    /// Each clear multiplies by 0.8 with a floor of 1, so 1.5 becomes 1.2, then 0.96, which is
    /// raised to 1.
    /// </summary>
    public static void LevelClearScaleFactor()
    {
        scaleFactor = scaleFactor * 0.8f;
        if (scaleFactor < 1)
        {
            scaleFactor = 1;
        }
    }

    /// <summary>
    /// Stored under SCALE_FACTOR with a default of 1; the setter clamps to 1 to 2 and does not call
    /// Save.
    /// </summary>
    public static float scaleFactor
    {
        get
        {
            return PlayerPrefs.GetFloat("SCALE_FACTOR", 1f);
        }

        set
        {
            float newValue = value;
            if (newValue > 2f)
            {
                newValue = 2f;
            }

            if (newValue < 1f)
            {
                newValue = 1f;
            }
            PlayerPrefs.SetFloat("SCALE_FACTOR", newValue);
        }
    }

    #endregion

    public void GameOver()
    {
        if (health <= 0)
        {
            if (DalmevanHelper.instance != null)
            {
                DalmevanHelper.instance.OnGameOver(realCount);
            }

            GameOverScaleFactor();

            particleLose.Play();
            gameStart = false;
            // Stops tweens still running on the target so they do not fight the game-over move.
            cibleObject.transform.DOKill();
            cracks.SetActive(true);

            // Moves the target up 0.25 units over 1 s with an elastic ease; the best score is
            // checked and the scene is reloaded only after the tween completes.
            cibleObject.transform.DOMoveY(0.25f, 1f).SetRelative().SetEase(Ease.OutElastic).OnComplete(() => {
                if (PlayerPrefs.GetInt("BestScore") < actualScore)
                {
                    PlayerPrefs.SetInt("BestScore", actualScore);
                }
                SceneManager.LoadScene("Main");
            });

        }
    }

    #region POOLER NAIL
    /// <summary>
    /// Creates levelManager.maxNail + 1 inactive nails (25 with its default of 24) and adds each to
    /// both nailList and nails; nailList is appended to, not cleared.
    /// </summary>
    private void PoolObject()
    {
        nails = new List<GameObject>();
        for (int i = 0; i < levelManager.maxNail + 1; i++)
        {
            GameObject _nail = Instantiate(nailPrefab, Vector3.zero, Quaternion.identity, nailListTransform);
            _nail.name = "Nail_" + i;
            nailList.Add(_nail.transform);
            _nail.SetActive(false);
            nails.Add(_nail);
        }
    }
    #endregion

    #region POOLER COIN

    /// <summary>
    /// Creates maxCoin (10) inactive coins under coinList.
    /// </summary>
    private void PoolCoin()
    {
        coins = new List<GameObject>();
        for (int i = 0; i < maxCoin; i++)
        {          
           
                GameObject _coin = Instantiate(coin, Vector3.zero, Quaternion.identity, coinList);
                _coin.name = "Coin_" + i;
                _coin.SetActive(false);
                coins.Add(_coin);
            
        }
    }

    /// <summary>
    /// Takes the first coin and moves it to the end of the list, so the 11th spawn reuses the first
    /// coin even if it is still active; an empty pool makes coins[0] throw.
    /// </summary>
    public GameObject SpawnCoin(Vector3 position, Quaternion rotation)
    {
        GameObject _coin = coins[0];

        coins.RemoveAt(0);
        coins.Add(_coin);

        _coin.transform.position = position;
        _coin.transform.rotation = rotation;
        _coin.SetActive(true);
        return _coin;
    }

    /// <summary>
    /// Read by LevelConfig: when false, every generated level gets 0 pieces.
    /// </summary>
    public static bool spawnCoins = false;

    /// <summary>
    /// Every pooled coin must carry a Coin component; each is reset before it is deactivated.
    /// </summary>
    public void DespawnAllCoin()
    {
        for (int i = 0; i < coins.Count; i++)
        {
            coins[i].GetComponent<Coin>().Reset();
            coins[i].SetActive(false);
        }
    }



    public List<GameObject> nails = new List<GameObject>();
    public List<GameObject> coins = new List<GameObject>();
    #endregion

    /// <summary>
    /// True only when successCount is 0 and realLevel is 1; StartLevel recomputes it.
    /// </summary>
    public bool isFistLevel = true;
    public GameObject m_WorldBuilder;
}
