/*
 * Keeps a square grid of chunk objects around a moving object, creating chunks inside a circle and
 * destroying chunks outside a wider circle. Once per second of fixed time, FixedUpdate turns the
 * object's x/z position into a chunk coordinate. It deletes chunks that are sichtweite+2 or more
 * away, then spawns the missing positions that lie strictly within sichtweite. Awake publishes the
 * instance through the static current, which Chunk reads for prefabs and chunkSize. F3 toggles
 * every chunk's "Plane" child.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChunkManager : MonoBehaviour
{
	public static ChunkManager current;
	private bool showBorders = false;


	private float timePassed = 0f;
	public bool generateChunks = false;
	public GameObject orientingObject;
	private List<Chunk> chunkList = new List<Chunk>();

	[Range(1, 20)]
	public int sichtweite = 4;
	public int chunkSize = 25;
	public GameObject chunkPref;
	public GameObject asteroidField, spaceStation;

	public List<Chunk> GetChunksInRadius(Vector2 centerpos, int range)
    {
		var ch = new List<Chunk>();
		foreach (Chunk c in chunkList)
        {
			var v = c.chunkpos - centerpos;

			// The test compares squared distances and is strict, so a chunk exactly range away is
			// left out; with range 6, a chunk at offset (6,0) gives 36 < 36, which is false.
			if (v.x * v.x + v.y * v.y < range * range)
            {
				ch.Add(c);
			}
        }
		return ch;
    }
	public void deleteChunksOutOfRange(Vector2 centerpos, int range)
    {
		var ch = GetChunksInRadius(centerpos, range);

		var deleteList = new List<Chunk>();
		foreach (Chunk c in chunkList)
		{
			if (!ch.Contains(c))
            {
				deleteList.Add(c);
            }
		}
		// Chunks are collected first and removed in a second loop, because removing from chunkList
		// while enumerating it would throw.
		foreach (Chunk c in deleteList)
        {
			c.Unload();
			Destroy(c.gameObject);
			chunkList.Remove(c);
		}
	}

	public bool doesChunkExistOnPos(Vector2 pos)
    {
		foreach (Chunk c in chunkList)
        {
			if(c.chunkpos == pos)
            {
				return true;
            }
        }
		return false;
    }

	public void spawnChunkAtPosition(Vector2 pos)
    {
		// A grid coordinate times chunkSize gives the chunk's world origin; (-1, 2) with size 25
		// becomes (-25, 0, 50).
		var vpos = new Vector3(pos.x * chunkSize, 0, pos.y * chunkSize);
		var g = Instantiate(chunkPref, vpos, chunkPref.transform.rotation, transform);
		Chunk c = g.GetComponent<Chunk>();
        // This is set right after Instantiate and before the chunk's Start runs, so its name and
        // the skip for the origin chunk use the right coordinate.
        c.chunkpos = pos;
		c.transform.Find("Plane").gameObject.SetActive(showBorders);
        chunkList.Add(c);
    }

	public void generateMissingChunksInRange(Vector2 centerpos, int range)
    {
		for( var x = -range; x <= range; x++ )
        {
			for( var y = -range; y <= range; y++ )
            {
				// With range 4, the offset (3,2) gives 13 < 16 and is filled, while (4,0) gives 16
				// and is not.
				if(Mathf.Pow(x, 2f) + Mathf.Pow(y, 2f) < Mathf.Pow(range, 2)) {
					if(!doesChunkExistOnPos(centerpos + new Vector2(x, y))) {
						spawnChunkAtPosition(centerpos + new Vector2(x, y));
					}
				}
			}
        }
    }

	void Awake()
    {
		current = this;
    }
    // Start is called before the first frame update
    void Start()
    {
		// Adopts chunks already placed under this object in the scene, replacing the empty initial
		// list.
		chunkList = new List<Chunk>(GetComponentsInChildren<Chunk>());
	}

	
	private void FixedUpdate()
    {
		if(generateChunks)
        {
			timePassed += Time.fixedDeltaTime;
			// While the orienting object is reported destroyed, the timer keeps growing and
			// nothing is generated or deleted.
			if(timePassed >= 1 && !Functions.isDestroyed(orientingObject))
            {
				timePassed = 0;
				// A chunk reaches from its position chunkSize along x and z, so positions from 0 to
				// just under 25 map to chunk 0 on that axis and -25 to just under 0 to chunk -1.
				var chunkPos = new Vector2(Mathf.FloorToInt(orientingObject.transform.position.x / chunkSize), Mathf.FloorToInt(orientingObject.transform.position.z / chunkSize));
				// The delete radius is two larger than the spawn radius, so chunks in that band
				// survive without being regenerated.
				deleteChunksOutOfRange(chunkPos, sichtweite + 2);
				generateMissingChunksInRange(chunkPos, sichtweite);
            }
        }
			
	}

	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.F3))
		{
			showBorders = !showBorders;
			foreach (Chunk c in chunkList)
			{
				c.transform.Find("Plane").gameObject.SetActive(showBorders);
			}
		}
	}
}
