/*
 * Remembers a transform's local position so that ResetPosition can return to whatever
 * DOSavePosition last recorded.
 */
using UnityEngine;

public class SpriteExplodeElement : MonoBehaviour
{
    public Vector3 savePosition;
    [ContextMenu("DOSavePosition")]
    public void DOSavePosition()
    {
        savePosition = transform.localPosition;
    }
    public void ResetPosition()
    {
        transform.localPosition = savePosition;
    }
}
