/*
 * Flashes a sprite to opaque white and fades it out over 0.2 s through a static instance. Start
 * makes the sprite fully transparent.
 */
using UnityEngine;
using DG.Tweening;

public class SpriteFlash : MonoBehaviour
{
    public static SpriteFlash instance;
    public SpriteRenderer m_SpriteRenderer;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        if (instance == null)
        {
            return;
        }
        m_SpriteRenderer.color = new Color(1, 1, 1, 0);
    }

    public static void DOFlash()
    {
        if (instance == null)
        {
            return;
        }
        // Killing any running tween first lets a repeated flash restart from full white instead of
        // running two competing fades.
        instance.m_SpriteRenderer.DOKill();
        instance.m_SpriteRenderer.color = Color.white;
        instance.m_SpriteRenderer.DOFade(0, 0.2f);
    }
}
