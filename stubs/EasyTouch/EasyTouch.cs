// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): the scene's component raises On_TouchStart on the
// frame of a press.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public Vector2 position;
    }

    public class EasyTouch : MonoBehaviour
    {
        public delegate void TouchStartHandler(Gesture gesture);

        public static event TouchStartHandler On_TouchStart;

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                On_TouchStart?.Invoke(new Gesture());
            }
        }
    }
}
