/*
 * Spins the object about its local Y axis at speed degrees per second, optionally from a random
 * starting heading.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour {
    public bool startWithRandomRotation = true;

    public float speed = 5f;

    private void Start() {
		if (startWithRandomRotation)
			transform.Rotate(0f, UnityEngine.Random.Range(0, 360), 0f);
    }

    private void FixedUpdate() {
        transform.Rotate(0f, speed * Time.fixedDeltaTime, 0f);
    }
}
