/*
 * Drives a collapsible column laid out by a GridLayoutGroup. Start hides each child canvas group
 * it finds and collapses the vertical spacing to closeValue. Each OnClicked then toggles open and
 * closed by tweening the spacing, spinning the gear image one full turn and fading the collected
 * groups. Child canvases get descending sorting orders, so the ones found earlier draw above later
 * ones.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GridTopLeftSetCanvasOrder : MonoBehaviour
{
    public GridLayoutGroup grid;
    public bool isOpen;
    public List<CanvasGroup> canvasGroups;
    public Image imageEngrenage;
    public float openValue = 8.54f;
    public float closeValue = -50.6f;

    private Canvas[] canvases;
    private CanvasGroup canvasGroup;
    private Tweener floatTweener;

    private void Start()
    {
        // The list is filled only by ForceClose here, so OnClicked fades just the groups collected
        // at Start.
        canvasGroups = new List<CanvasGroup>();

        ForceClose();
    }

    private void ForceClose()
    {
        // Sorting orders start at the child count and drop by one per canvas found; for example,
        // three children with a canvas each get 3, 2 and 1.
        int iterator = transform.childCount;
        canvases = GetComponentsInChildren<Canvas>();
        for (int i = 0; i < canvases.Length; i++)
        {
            if (canvases != null && canvases.Length >= i && canvases[i] != null)
            {
                canvasGroup = canvases[i].GetComponent<CanvasGroup>();
                if (canvasGroup != null)
                {
                    canvasGroups.Add(canvasGroup);
                    canvasGroup.alpha = 0;
                    canvasGroup.interactable = false;
                }
                canvases[i].sortingOrder = iterator;
            }
            iterator--;
        }

        grid.spacing = Vector2.up * closeValue;

        isOpen = false;
    }

    public void OnClicked()
    {
        if (floatTweener != null)
        {
            floatTweener.Kill();
        }
        canvases = GetComponentsInChildren<Canvas>();

        if (isOpen == true)
        {
            // The tween starts from the current spacing, so a click mid-animation reverses from
            // where the killed tween stopped.
            floatTweener = DOVirtual.Float(grid.spacing.y, closeValue, 0.3f, DOGridSpacing);

            imageEngrenage.DOKill();
            // FastBeyond360 makes a 360 degree target spin a full turn instead of counting as no
            // rotation; closing spins the opposite way to opening.
            imageEngrenage.rectTransform.DOLocalRotate((-Vector3.forward) * 360, 0.3f, RotateMode.FastBeyond360);
            foreach (CanvasGroup g in canvasGroups)
            {
                if (g != null)
                {
                    g.DOKill();
                    g.DOFade(0, 0.3f);
                    g.interactable = false;
                }
            }
        }
        else
        {
            floatTweener = DOVirtual.Float(grid.spacing.y, openValue, 0.3f, DOGridSpacing);

            imageEngrenage.DOKill();
            imageEngrenage.rectTransform.DOLocalRotate(Vector3.forward * 360, 0.3f, RotateMode.FastBeyond360);

            foreach (CanvasGroup g in canvasGroups)
            {
                if (g != null)
                {
                    g.DOKill();
                    g.DOFade(1, 0.3f);
                    g.interactable = true;
                }
            }
        }

        // The flag flips at once, not when the tween ends, so quick clicks alternate direction.
        isOpen = !isOpen;
    }

    private void DOGridSpacing(float f)
    {
        grid.spacing = Vector2.up * f;
    }
}
