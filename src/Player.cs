/*
 * Drives the player's nail in a tap-to-throw game. A touch while the game runs snaps the nail back
 * to its start point and tweens it to y 0 in 0.1 s, circle-casting on every tween update. A
 * layer-10 hit (a coin) attaches the nail, returns it and awards a coin. A hit on an unvalidated
 * nail scores, drives that nail down and calls NextLevel to decide whether the target is cleared.
 * Reaching y 0 without a hit leads to the revive popup or game over. canClick is the shared gate:
 * it is cleared while a sequence runs and set again only when that sequence ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;
using MoreMountains.NiceVibrations;
using HedgehogTeam.EasyTouch;
using EasyMobile;
using TalroDor.Ads.Continue;

public class Player : MonoBehaviour
{

    public GameManager gameManager;
    public MenuManager menuManager;

    public Transform circleCenter;

    /// <summary>
    /// Pool of hit particles; the first inactive one is reused for each driven nail.
    /// </summary>
    public List<ParticleSystem> particleValidList;

    GameObject lastNail;

    #region Variable

    [Header("Param to use in the function smoothMove")]

    //Result
    [Space(10)]
    [Header("Result")]
    [Space(10)]
    [Tooltip("Indicates whether to check the result of the last link (formation or not of the figure)")]
    public bool CheckStructureIntegrity = false;

    //Activation control script for debugging
    [Space(10)]
    [Header("Script to Move Object")]
    [Space(10)]
    [Tooltip("Indicates Whetherto move the object manually or using script")]
    public bool MoveManually = false;
    [Tooltip("Position 1 (can be a transform that is positioned in the scene or only a point in the epace)")]
    public Vector3 PosStart;
    [Tooltip("Position 2 (can be a transform that is positioned in the scene or only a point in the epace)")]
    public Vector3 PosEnd;

    [Space(10)]
    [Header("Note: In case the input is Mass Based, speed will be in Unit Per Second, otherwise it will be time in seconds")]
    [Space(10)]

    [Tooltip("Desired response time in seconds, use the estimated time for the movement to reach the point")]
    public float MoveDuration = 2;
    [Tooltip("Moving the object with space between two points")]
    public float InfluenceRadius = 1;
    [Tooltip("Force moving object")]
    public float Force = 1;

    #endregion Variable

    /// <summary>
    /// Local position a driven nail ends at inside its parent; distance to its y sets how long the
    /// drive lasts.
    /// </summary>
    private Vector3 localPosiNailEnd = new Vector3(0, -0.35f, 0);
    private bool nailHiting;

    private Tween tweenVibrate;

    /// <summary>
    /// Blocks new throws until the current throw, return or transition sets it back to true.
    /// </summary>
    private bool canClick = true;

    /// <summary>
    /// Set by NextSceneLogic and read by its delayed callback to decide whether StartNextScene
    /// runs.
    /// </summary>
    private bool canLoadNextScene = false;

    /// <summary>
    /// Deactivating every particle frees all of them to be picked up again by the pool search.
    /// </summary>
    public void ResetParticle()
    {
        foreach (ParticleSystem item in particleValidList)
        {
            item.gameObject.SetActive(false);
        }
    }

    void Start()
    {
        startPosi = transform.position;

        // Removing before adding keeps the handler from being registered twice if Start runs again
        // on this instance.
        EasyTouch.On_TouchStart -= EasyTouch_On_TouchStart;
        EasyTouch.On_TouchStart += EasyTouch_On_TouchStart;
    }

    private void EasyTouch_On_TouchStart(Gesture gesture)
    {
        if (gameManager.gameStart)
        {
            RaycastNail();
        }
    }

    /// <summary>
    /// The touch event is static, so the handler must be removed or it would keep calling into a
    /// disabled or destroyed player.
    /// </summary>
    private void OnDisable()
    {
        EasyTouch.On_TouchStart -= EasyTouch_On_TouchStart;
    }

    private void OnDestroy()
    {
        EasyTouch.On_TouchStart -= EasyTouch_On_TouchStart;
    }

    IEnumerator stopVisEnum;

    void DOTweenVibrate()
    {
    }

    /// <summary>
    /// Captured once in Start; every throw, return and revive goes back to this point.
    /// </summary>
    private Vector3 startPosi;
    void RaycastNail()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // No throws once every nail of the target has been driven.
            if (gameManager.nailHit == gameManager.maxNail) return;

            NailNoTouch();
        }
    }

    void NailNoTouch()
    {
        if (!canClick) return;
        canClick = false;
        // Kills any return tween still running, and clears the parent that a previous hit set,
        // before the position reset.
        transform.DOKill();

        transform.SetParent(null, true);

        transform.eulerAngles = Vector3.zero;
        transform.position = startPosi;

        // If no cast hits during this 0.1 s drop, OnComplete treats the throw as a miss.
        transform.DOMoveY(0, 0.1f)
        .SetEase(Ease.Linear)
        .OnStart(() =>
        {
            canClick = false;
            DOtestCollision();
        })
        .OnUpdate(() => DOtestCollision())
        .OnComplete(() => DOMoveDownGameOver());
    }

    /// <summary>
    /// Progress value kept by the game manager; below 0.6 a miss cannot be revived.
    /// </summary>
    public float ratio { get { return gameManager.ratio; } }

    private void DOMoveDownGameOver()
    {
        if (ratio < 0.6f) gameManager.canRevive = false;
        if (gameManager.canRevive)
        {
            // Pauses all tweens while the continue popup is open; Revive resumes them with
            // PlayAll.
            DOTween.PauseAll();
            ContinueScreen.instance.ShowPopupContinue((success) =>
            {
                if (success)
                {
                    Revive();
                }
                else
                {
                    GameOver();
                }
            });
        }
        else
        {
            GameOver();
        }
    }

    private void Revive()
    {
        // Revive spends the single continue by clearing canRevive, so the next miss goes straight
        // to GameOver.
        GameManager.GameOverScaleFactor();
        gameManager.canRevive = false;
        DOTween.PlayAll();
        transform.DOMove(startPosi, 0.25f)
        .SetEase(Ease.InCubic)
        .OnComplete(() => canClick = true);
    }

    private void GameOver()
    {
        // Kills every tween, including the nail's and the target's, before one health is taken.
        DOTween.KillAll();
        gameManager.health--;
        gameManager.GameOver();
    }

    private void DOtestCollision()
    {
        // Layer mask 1536 is bits 9 and 10, so the cast only sees layers 9 and 10; the branch
        // below treats layer 10 as a coin and anything else as a nail. Radius scales with
        // GameManager.scaleFactor.
        var hit = Physics2D.CircleCast(gameManager.raycastStart.position, 0.13f * GameManager.scaleFactor, Vector2.up, 1, 1536);

        canClick = false;

        if (hit.collider != null && hit.collider.enabled)
        {
            if (hit.collider.gameObject.layer == 10)
            {
                // Disabling the hit collider stops the casts on later tween updates from handling
                // the same object again.
                hit.collider.enabled = false;

                canClick = false;

                transform.DOKill();

                MMVibrationManager.Haptic(HapticTypes.HeavyImpact);

                // Parenting to the hit object, then moving to the contact point in its local
                // space, lets the nail follow a rotating target.
                transform.SetParent(hit.transform, true);
                transform.DOLocalMove(hit.transform.InverseTransformPoint(hit.point), 0.0125f)
                .SetEase(Ease.Linear)
                .OnUpdate(() => canClick = false)
                .OnComplete(() =>
                {
                    canClick = false;

                    // Distance between nail position & nailEndPosition
                    var distance = Vector2.Distance(new Vector2(0, hit.transform.localPosition.y), new Vector2(0, localPosiNailEnd.y));

                    // Vis action speed
                    var speed = gameManager.visSpeed;

                    // Duration to vis action
                    var duration = distance/speed;



                    transform.DORotate(Vector3.zero, duration * 2).SetDelay(duration);

                    transform.DOMove(startPosi, duration)
                    .SetEase(Ease.InCubic).SetDelay(0.2f * duration)
                    .OnStart(() =>
                    {
                        // Return start is when the coin explodes, the screen flashes and the nail
                        // detaches from the coin.
                        hit.collider.GetComponent<Coin>().DOExplosion();

                        SpriteFlash.DOFlash();

                        transform.SetParent(null, true);
                    })
                    .OnComplete(() =>
                    {
                        menuManager.AddCoin();
                        transform.position = startPosi;
                        canClick = true;
                    });


                    DOTweenVibrate();
                });



            }
            else
            {
                // Skips nails already validated, so a nail that was already driven neither scores
                // nor reacts again.
                if (!hit.collider.GetComponent<Nail>().valid)
                {
                    hit.collider.enabled = false;

                    canClick = false;

                    transform.DOKill();

                    MMVibrationManager.Haptic(HapticTypes.MediumImpact);

                    // Marked valid at once so later casts ignore this nail.
                    hit.collider.GetComponent<Nail>().valid = true;

                    NailValid();

                    if (lastNail != null)
                    {
                        // Passing true completes the previous nail's tweens, snapping it to the
                        // end of its drive before this nail moves.
                        lastNail.transform.DOKill(true);
                    }

                    lastNail = hit.transform.gameObject;

                    canClick = false;
                    transform.SetParent(hit.transform, true);
                    transform.DOLocalMove(hit.transform.InverseTransformPoint(hit.point), 0.0125f)
                    .SetEase(Ease.Linear)
                    .OnUpdate(() => canClick = false)
                    .OnComplete(() =>
                    {
                        canClick = false;

                        // Distance between nail position & nailEndPosition
                        var distance = Vector2.Distance(new Vector2(0, hit.transform.localPosition.y), new Vector2(0, localPosiNailEnd.y));

                        // Vis action speed
                        var speed = gameManager.visSpeed;

                        // Duration to vis action
                        var duration = distance / speed;

                        transform.DORotate(Vector3.zero, duration * 2).SetDelay(duration);

                        transform.DOMove(startPosi, duration)
                        .SetEase(Ease.InCubic).SetDelay(duration)
                        .OnStart(() =>
                        {
                            transform.SetParent(null, true);
                        })
                        .OnComplete(() =>
                        {
                            transform.position = startPosi;
                        });

                        gameManager.particleHitNail.SetActive(true);

                        DOTweenVibrate();

                        // Drives the hit nail down to localPosiNailEnd at visSpeed, with a light
                        // haptic on each update; its completion ends the throw and checks the
                        // target.
                        hit.transform.DOLocalMoveY(localPosiNailEnd.y, duration)
                        .SetEase(Ease.Linear)
                        .OnUpdate(() => MMVibrationManager.Haptic(HapticTypes.LightImpact))
                        .OnComplete(() =>
                        {
                            canClick = true;

                            if (tweenVibrate != null)
                                tweenVibrate.Kill();

                            hit.transform.localPosition = localPosiNailEnd;

                            gameManager.particleHitNail.SetActive(false);

                            hit.transform.GetComponent<Nail>().color = new Color(0.5f, 0.5f, 0.5f, 1f);

                            // Plays the first inactive particle at the nail; if all are active,
                            // none plays.
                            foreach (ParticleSystem particle in particleValidList)
                            {
                                if (!particle.gameObject.activeInHierarchy)
                                {
                                    particle.transform.position = hit.transform.position;
                                    particle.transform.eulerAngles = Vector3.zero;
                                    particle.gameObject.SetActive(true);
                                    particle.Play();
                                    break;
                                }
                            }

                            MMVibrationManager.Haptic(HapticTypes.Success);

                            NextLevel();
                        });
                    });
                }
            }
        }
    }

    void NailValid()
    {
        // Adds one point and one driven nail, and pushes both to the menu.
        gameManager.actualScore += 1;
        menuManager.score.text = gameManager.actualScore.ToString();
        gameManager.nailHit += 1;
        menuManager.SetNailHit(gameManager.nailHit);

        // Only on the first nail of the first attempt at level 1 is the tap prompt hidden.
        if (gameManager.successCount == 0 && gameManager.realLevel == 1 && gameManager.nailHit == 1)
            menuManager.tapToPlay.gameObject.SetActive(false);

        gameManager.cibleObject.transform.DOPlay();

        nailHiting = false;
    }


    void NextLevel()
    {
        // The target is cleared once every nail is driven, or on any hit when DEBUG is on.
        if (gameManager.nailHit == gameManager.maxNail || gameManager.DEBUG)
        {
            menuManager.tapToPlay.gameObject.SetActive(false);

            if (GameManager.doExplosionEnd)
            {
                gameManager.fracturedObject.Explode(gameManager.fracturedObject.transform.position, 1f);
            }
            else
            {
                gameManager.cibleObject.transform.DOScale(Vector3.zero, 0.5f);
            }

            

            gameManager.successCount += 1;

            canClick = false;

            // Resets every nail's valid flag, then makes each one dynamic and throws it upward
            // with a random spin.
            foreach (var item in gameManager.nailList)
            {
                item.GetComponentInChildren<Nail>().valid = false;
            }

            foreach (var item in gameManager.nailList)
            {
                // Set explosion

                var m_Rigidbody2D = item.GetComponentInChildren<Nail>().m_Rigidbody2D;
                m_Rigidbody2D.isKinematic = false;
                m_Rigidbody2D.AddForce(new Vector2(Random.Range(-5f, 5f), Random.Range(10f, 20f)), ForceMode2D.Impulse);
                m_Rigidbody2D.AddTorque(Random.Range(-1000f, 1000f));
            }

            foreach (Transform item in gameManager.coinList)
            {
                item.GetComponent<Coin>().DOExplosion();
            }

            canLoadNextScene = false;

            // Example: if stepForThisLevel returns 3, only the third cleared target of the level
            // plays the level-complete fill, raises realLevel and resets successCount. The first
            // two clears go straight to NextSceneLogic.
            if (gameManager.successCount == gameManager.stepForThisLevel(gameManager.realLevel))
            {
                GameManager.LevelClearScaleFactor();
                // WoldBuilderDone runs as the callback once the level-completed fill animation
                // ends.
                menuManager.DOAnimationFillAmountLevelCompleted(gameManager.realLevel, WoldBuilderDone);
                gameManager.realLevel += 1;
                gameManager.successCount = 0;
                canLoadNextScene = false;
            }
            else
            {
                NextSceneLogic();
            }
        }
        else
        {
            // For tut, rotate to nail Cible after each nail hit
            if (gameManager.isFistLevel)
            {
                canClick = false;
                gameManager.cibleObject.transform.DORotate(Vector3.forward * 180, 0.5f)
                .SetEase(Ease.Linear)
                .SetRelative()
                .OnUpdate(() => canClick = false)
                .OnComplete(() =>
                {
                    menuManager.tapToPlay.gameObject.SetActive(true);
                    canClick = true;
                });
            }
            SpriteFlash.DOFlash();
        }
    }

    void NextSceneLogic()
    {


        GameManager.DOFogGame();

        // Set before the delayed call so StartNextScene runs once the new target is built.
        canLoadNextScene = true; 

        menuManager.DOAnimFillAmount(ratio);

        menuManager.SetLevel(gameManager.realLevel);

        // Waits 1.5 s after a fractured explosion and 0.5 s after a scale-out, then rebuilds the
        // target.
        DOVirtual.DelayedCall(GameManager.doExplosionEnd ? 1.5f : 0.5f, () => {
            canClick = false;

            gameManager.DespawnAllCoin();

            gameManager.cibleObject.SetActive(false);
            // StartLevel runs with the target at full scale. The target is then shrunk to 0.05 so
            // StartNextScene can grow it back to 1.
            gameManager.cibleObject.transform.localScale = Vector3.one;
            gameManager.StartLevel(true);
            gameManager.cibleObject.transform.localScale = new Vector3(0.05f, 0.05f, 1);
            gameManager.cibleObject.SetActive(true);

            foreach (var item in gameManager.nailList)
            {
                item.GetComponentInChildren<Nail>().valid = false;
            }

            canClick = true;

            if (canLoadNextScene) {
                StartNextScene();
            }

        });
    }

    void WoldBuilderDone()
    {
        GameManager.DOFogGame();

        NextSceneLogic();
        // The float cast keeps the ratio fractional. After the reset in NextLevel, successCount is
        // 0, so the fill is 0 on a new level.
        menuManager.DOAnimFillAmount((float)gameManager.successCount / gameManager.stepForThisLevel(gameManager.realLevel));
    }

    void StartNextScene()
    {
        // After the grow, every nail is put back to kinematic at its local origin, undoing the
        // launch in NextLevel.
        gameManager.cibleObject.transform.DOScale(Vector3.one, 0.5f)
            .SetDelay(0.1f).OnComplete(() => 
            {
                gameManager.cibleObject.transform.localScale = Vector3.one;

                foreach (var item in gameManager.nailList)
                {
                    item.GetComponentInChildren<Nail>().valid = false;
                    var m_Rigidbody2D = item.GetComponentInChildren<Nail>().m_Rigidbody2D;
                    m_Rigidbody2D.isKinematic = true;
                    m_Rigidbody2D.transform.localPosition = Vector3.zero;
                    m_Rigidbody2D.transform.localEulerAngles = Vector3.zero;
                }
            });
    }
}
