using UnityEngine;

public class Chunk : MonoBehaviour
{

	public bool unloaded = false;
	public Vector2 chunkpos = Vector2.zero;
	public void Start()
	{
	
		transform.name = "Chunk " + chunkpos.x + " " + chunkpos.y;

		// Chunk 0 has no objects
		if (chunkpos.x == 0 && chunkpos.y == 0)
			return;
		
		// Every Chunk has a 4/50 * 100% chance to spawn a Asterordfield
		if( Random.Range(0, 50) <= 3)
		{
			// Field is placed a quarter across x and halfway across z of the chunk, parented so it
			// is destroyed with the chunk.
			Instantiate(ChunkManager.current.asteroidField, transform.position + new Vector3(ChunkManager.current.chunkSize/4, 2, ChunkManager.current.chunkSize / 2), new Quaternion(), transform);
		}

		// Every Chunk has a 2/150 * 100% chance to spawn a random spacestation
		if (Random.Range(0, 150) <= 1)
		{

			Instantiate(ChunkManager.current.spaceStation, transform.position + new Vector3(ChunkManager.current.chunkSize / 2, 0f, ChunkManager.current.chunkSize / 2), new Quaternion(), transform);
		}

		
	}

	public void Unload()
	{
		unloaded = true;
	}
}
