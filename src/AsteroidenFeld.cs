using UnityEngine;

public class AsteroidenFeld : MonoBehaviour {
    public GameObject[] asteroids;

    public float range = 50;

    public int max_asteroid_amount = 50;
    public int min_asteroid_amount = 10;
    // Start is called before the first frame update
    void Start()
    {
        // The amount is drawn once; max_asteroid_amount itself is never reached.
        int amount = Random.Range(min_asteroid_amount, max_asteroid_amount);
        for (int i = 0; i < amount; i++) {
            float rangeOfAstroid = Random.Range(5, range);
            // A whole degree from 0 to 359, in radians.
            float angle = Random.Range(0, 360) * Mathf.Deg2Rad;

            float x = rangeOfAstroid * Mathf.Cos(angle);
            float z = rangeOfAstroid * Mathf.Sin(angle);

            GameObject asteroid = Instantiate(asteroids[Random.Range(0, asteroids.Length)], transform);
            // Layer 9 is set never to collide with itself or layer 8 in MapLoader.
            asteroid.layer = 9;

            asteroid.transform.position = gameObject.transform.position + new Vector3(x, Random.Range(-30, 30), z);
            asteroid.transform.eulerAngles = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
        }
    }
}
