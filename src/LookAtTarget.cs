using UnityEngine;

[RequireComponent(typeof(ShipComponent))]
public class LookAtTarget : MonoBehaviour
{
	private ShipComponent sc;
	public Vector3 defaultRotation = Vector3.zero;

	void Awake()
	{
		// The starting x and z angles are kept so the turret only turns around the vertical axis.
		defaultRotation = transform.eulerAngles;
		sc = GetComponent<ShipComponent>();


	}
	void FixedUpdate()
	{
		if (sc.getTarget() != null)
		{
			Vector3 direction = sc.getTarget().position - transform.position;
			Vector3 rotation = new Vector3(defaultRotation.x, Quaternion.LookRotation(direction).eulerAngles.y, defaultRotation.z);
			// Slerp on rotations takes the short way round, also when the yaw wraps past 0/360.
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(rotation), Time.deltaTime * sc.rotationSpeed);
		}
	}
}
