/*
 * Pushes its Rigidbody toward z between 1 and 8; inside that band no force acts.
 */
using UnityEngine;

namespace BeautifyEffect {
	public class SphereAnimator : MonoBehaviour {
		Rigidbody rb;
		void Start() {
			// FixedUpdate needs a Rigidbody on this same object.
			rb = GetComponent<Rigidbody> ();
		}

		void FixedUpdate() {
			if (transform.position.z < 1f) {
				rb.AddForce(Vector3.forward * 10);
			} else if (transform.position.z > 8f) {
				rb.AddForce(-Vector3.forward * 10);
			}
		}
	}
}
