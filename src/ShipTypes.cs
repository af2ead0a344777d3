/*
 * Shares ship type definitions, the explosion prefab and the animator through the static current
 * set in Awake. getDefintionFromType matches case-insensitively, and for unknown types it logs and
 * returns the first entry.
 */
using UnityEngine;

public class ShipTypes : MonoBehaviour
{
	[SerializeField()]
	public ShipTypeDefinition[] ship_types;
	public GameObject explosionPrefab;
	public RuntimeAnimatorController animator;

	public static ShipTypes current;

	private void Awake()
	{
		current = this;
	}

	public ShipTypeDefinition getDefintionFromType(string type)
    {
        foreach (ShipTypeDefinition e in ship_types)
        {
            if (e.type.ToUpper().Equals(type.ToUpper()))
            {
				return e;
            }
        }
		Debug.Log("Unknown Ship Type " + type);
		return ship_types[0];
    }

}
