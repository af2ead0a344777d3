/*
 * Lets a marker object destroy its own GameObject through DestroySelf.
 */
using UnityEngine;

public class NavMarker : MonoBehaviour
{
    private void DestroySelf() {
        Destroy(gameObject);
    }
}
