/*
 * Rotates the object each frame by an Euler rate scaled to elapsed time.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {
    public Vector3 rotation; // degrees per second

    void Update() {
        transform.Rotate(rotation * Time.deltaTime);
    }
}
