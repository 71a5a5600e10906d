/*
 * Opens a hard-coded web address through Application.OpenURL when OnClicked runs.
 */
using UnityEngine;

namespace TalroDor
{
    public class OpenMoreGames : MonoBehaviour
    {
        public void OnClicked()
        {
            Application.OpenURL("http://u3d.as/example");
        }
    }
}
