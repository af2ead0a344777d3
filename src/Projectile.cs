/*
 * Flies a fired projectile with a Rigidbody added in Start and damages the first ShipController it
 * hits. SetReference must be called before Start, which reads comp_ref.speedMultiplier. Homing
 * projectiles also need setTarget. They die when their lifetime passes, when a homing target is
 * gone, or on any collision.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
	private ShipComponentDefinition comp_ref;
	private float time = 0f;
	private Transform target;
	private ShipController owner;
	private Rigidbody rb;
	public float rotation_speed = 0.4f;
	public bool followTarget = false;

	// Start is called before the first frame update
	void Start()
	{
		rb = transform.gameObject.AddComponent<Rigidbody>();
		// Launches along the object's world forward at the definition's speed.
		rb.velocity = transform.TransformDirection(Vector3.forward).normalized * comp_ref.speedMultiplier;
		rb.mass = 0;
		rb.useGravity = false;
		rb.freezeRotation = true;
	}

	// Update is called once per frame
	void Update()
	{
		time += Time.deltaTime;

		// LifeTime
		if (time > comp_ref.lifetime || (target == null && followTarget))
		{
			// Returning here keeps the homing code from reading the position of a missing target.
			Destroy(gameObject);
			return;
		}

		// Homing Rockets
		if (followTarget)
		{
			var t_pos = target.position - transform.position;
			var q = Quaternion.LookRotation(t_pos);
			// Turns part of the way toward the target each frame. The velocity is then re-aimed
			// along the new forward, so the path curves instead of snapping.
			rb.MoveRotation(Quaternion.Lerp(transform.gameObject.GetComponent<Rigidbody>().rotation,
				Quaternion.AngleAxis(0f, Vector3.up) * q,
				rotation_speed * Time.deltaTime));
			rb.velocity = transform.TransformDirection(Vector3.forward).normalized * comp_ref.speedMultiplier;
		}

	}


	void OnCollisionEnter(Collision collision)
	{

		// A hit object without a ShipController makes this call throw; the empty catch lets the
		// projectile still be destroyed.
		try {
			collision.gameObject.GetComponent<ShipController>().DoDamage(owner, comp_ref.damage_against_hull, comp_ref.damage_against_shields, comp_ref.ignoreShields);
        }
		catch
        {

        }
		Destroy(gameObject);

	}

	public void SetReference(ShipComponentDefinition comp_ref) {
		this.comp_ref = comp_ref;
	}

	public void setTarget(Transform target) {
		this.target = target;
	}

	public void setOwner(ShipController sc) {
		this.owner = sc;
	}
}
