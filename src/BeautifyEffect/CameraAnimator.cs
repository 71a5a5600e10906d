/*
 * Spins its object about local z at ten degrees per second.
 */
using UnityEngine;
namespace BeautifyEffect {
	public class CameraAnimator : MonoBehaviour {
		void Update() {
			transform.Rotate(new Vector3(0, 0, Time.deltaTime * 10));
		}
	}
}
