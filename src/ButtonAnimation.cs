/*
 * Gives a UI button press feedback: each click plays a light haptic and a shrink-and-back scale
 * tween, during which the button ignores input and raycasts. The click listener is added in
 * OnEnable and removed in OnDisable and OnDestroy, so it is attached only while the object is
 * enabled. Awake captures the rest scale, and the tween restores it when it completes.
 */
using DG.Tweening;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.UI;

public class ButtonAnimation : MonoBehaviour
{
    /// <summary>
    /// Rest scale captured in Awake; the click tween shrinks toward 85% of it and snaps back to it
    /// at the end.
    /// </summary>
    public Vector3 defaultLocalScale;
    private Button button;
    /// <summary>
    /// The click tween that is running, or null when none is playing; OnComplete clears it.
    /// </summary>
    private Tweener twenner;

    private void Awake()
    {
        defaultLocalScale = transform.localScale;
        button = GetComponent<Button>();
    }

    private void OnDisable()
    {
        if (button == null)
        {
            button = GetComponent<Button>();
        }

        button.onClick.RemoveListener(OnClicked);
    }

    private void OnDestroy()
    {
        if (button == null)
        {
            button = GetComponent<Button>();
        }

        button.onClick.RemoveListener(OnClicked);
    }

    private void OnEnable()
    {
        if (button == null)
        {
            button = GetComponent<Button>();
        }

        button.onClick.AddListener(OnClicked);

        if (twenner != null)
        {
            // DOKill(true) completes any leftover tween on this transform, so its OnComplete runs
            // and restores the scale and interactability that a disable mid-press would otherwise
            // leave shrunk and locked.
            transform.DOKill(true);
        }
    }

    private void OnUpdateWorldBuilder(int level)
    {
    }

    private void OnGameStart()
    {
        if (button == null)
        {
            button = GetComponent<Button>();
        }

        if (button == null)
        {
            return;
        }

        button.interactable = false;
    }

    private void OnGameOver()
    {
        if (button == null)
        {
            button = GetComponent<Button>();
        }

        if (button == null)
        {
            return;
        }

        button.interactable = true;
    }

    private void SetInterectable()
    {
        if (button == null)
        {
            button = GetComponent<Button>();
        }
        if(button != null)
        {
            button.interactable = true;
            if(button.image != null)
            {
                button.image.raycastTarget = true;
            }
        }
    }

    private void SetNonInterectable()
    {
        if (button == null)
        {
            button = GetComponent<Button>();
        }
        if (button != null)
        {
            button.interactable = false;
            if (button.image != null)
            {
                button.image.raycastTarget = false;
            }
        }
    }

    private void OnClicked()
    {
        MMVibrationManager.Haptic(HapticTypes.LightImpact);
        if (twenner != null)
        {
            transform.DOKill();
        }
        // With 0.1 s and two Yoyo loops, the button reaches 0.85 times its scale after 0.1 s and
        // is back after 0.2 s; SetUpdate(true) uses unscaled time, so this still plays while
        // Time.timeScale is 0.
        twenner = transform.DOScale(defaultLocalScale * 0.85f, 0.1f)
                            .SetUpdate(true)
            .SetLoops(2, LoopType.Yoyo)
            .OnStart(() =>
            {
                SetNonInterectable();
            })
            .OnUpdate(() =>
            {
            })
            .OnComplete(() =>
            {
                SetInterectable();
                transform.localScale = defaultLocalScale;
                twenner = null;
            });
    }
}
