/*
 * Opens a fixed Instagram profile address through Application.OpenURL when OnClicked is invoked.
 */
using UnityEngine;

public class ButtonInstagram : MonoBehaviour
{
    public void OnClicked()
    {
        Application.OpenURL("https://www.instagram.com/examplestudio/");
    }
}
