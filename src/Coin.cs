/*
 * Coin visuals for one life cycle. DOExplosion disables the collider, scales the coin to 2 while
 * fading it out over 0.3 s, then deactivates it. Reset kills tweens and restores scale, colour and
 * collider so the coin can be reused.
 */
using DG.Tweening;
using UnityEngine;

public class Coin : MonoBehaviour
{
    public Collider2D m_Collider2D;
    public SpriteRenderer m_SpriteRenderer;

    public void DOExplosion()
    {
        m_Collider2D.enabled = false;
        transform.DOKill();
        m_SpriteRenderer.DOKill();
        transform.DOScale(Vector3.one * 2, 0.3f);
        m_SpriteRenderer.DOFade(0, 0.3f).OnComplete(() => gameObject.SetActive(false));
    }

    public void Reset()
    {
        transform.DOKill();
        m_SpriteRenderer.DOKill();
        transform.localScale = Vector3.one;
        m_SpriteRenderer.color = Color.white;
        m_Collider2D.enabled = true;
    }
}
