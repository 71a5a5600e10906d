/*
 * Resets a pooled nail each time it is enabled: marked not valid, kinematic, and moved unrotated
 * onto its parent's origin.
 */
using UnityEngine;

public class Nail : MonoBehaviour
{
    public Rigidbody2D m_Rigidbody2D;
    public SpriteRenderer m_SpriteRenderer;
    public Collider2D m_Collider2D;
    public Color color
    {
        set
        {
            m_SpriteRenderer.color = value;
        }
    }
    public bool m_valid;
    /// <summary>
    /// Valid and collider enabled are always opposites, so a valid nail stops colliding.
    /// </summary>
    public bool valid
    {
        get
        {
            return m_valid;
        }
        set
        {
            m_Collider2D.enabled = !value;
            m_valid = value;
        }
    }

    private void OnEnable()
    {
        valid = false;
        m_Rigidbody2D.isKinematic = true;
        m_Rigidbody2D.transform.localPosition = Vector3.zero;
        m_Rigidbody2D.transform.localEulerAngles = Vector3.zero;
    }
}
