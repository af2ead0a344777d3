/*
 * Takes one shield point from a ship hit by the particles, unless it is this turret's own ship.
 */
using UnityEngine;


public class LaserTurretScript : MonoBehaviour
{

	private void OnParticleCollision(GameObject other)
	{
		if (!transform.IsChildOf(other.transform) && other.GetComponent<ShipController>() != null)
		{
			other.GetComponent<ShipController>().shield--;
			
		}
	}
}
