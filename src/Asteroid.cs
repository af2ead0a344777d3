/*
 * Spins the asteroid once at spawn; on any collision it passes a random 50 to 249 to the hit
 * ship's DoDamage, then destroys itself.
 */
using UnityEngine;

public class Asteroid : MonoBehaviour
{
    private void Start()
    {
        GetComponent<Rigidbody>().AddRelativeTorque(new Vector3(300, 300, 300));
    }

    private void OnCollisionEnter(Collision collision)
    {
        try {
            collision.gameObject.GetComponent<ShipController>().DoDamage(null, Mathf.RoundToInt(Random.Range(50, 250)), 0, true);
        } catch {

        }
        Destroy(gameObject);
    }
}
