using UnityEngine;

public class AsteroidenFeld : MonoBehaviour {
    public GameObject[] asteroids;

    public float range = 50;

    public int max_asteroid_amount = 50;
    public int min_asteroid_amount = 10;
    // Start is called before the first frame update
    void Start()
    {
        // The upper bound is evaluated again on every pass, so the count varies;
        // max_asteroid_amount itself is never reached.
        for (int i = 0; i < Random.Range(min_asteroid_amount, max_asteroid_amount); i++) {
            float rangeOfAstroid = Random.Range(5, range);
            // Dividing degrees by 2π does not give radians; the result is 0 to about 57.1 and is
            // used as the angle in radians below.
            float angle = (float)Random.Range(0, 360) / (2 * Mathf.PI);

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
