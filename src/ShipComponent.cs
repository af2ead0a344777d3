/*
 * Runs one system mounted on a ship. At Start it looks up its definition by type and finds the
 * parent ShipController. While a target is set, it advances a timer and fires a projectile each
 * reload period, spending the ship's energy. Lacking a projectile prefab or enough energy clears
 * the target and stops fire, while a disabled component simply skips its shot.
 */
using UnityEngine;

public class ShipComponent : MonoBehaviour
{
    [HideInInspector]
    public ShipComponentDefinition ship_ref;
    public float time;

    public float max_health = 100;
    public float current_health = 100;

    Transform target;

    public float rotationSpeed = 1;

    public float max_delay_time = 0.5f;

    [SerializeField]
    public ShipComponentDefinition.ComponentType type;

    ShipController shipController;

    public bool enabledComp = true;

    // Start is called before the first frame update
    void Start()
    {
        ship_ref = ShipComponents.current.GetDefinitionOfComponent(type);

        // Random.Range(0, 1) with integers returns 0, so time starts at reload_delay and fire
        // begins on the first Update after a target is set.
        time = ship_ref.reload_delay - Random.Range(0, 1);
        shipController = transform.parent.GetComponent<ShipController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (target != null) {
            //shoot
            time += Time.deltaTime;

            if (time > ship_ref.reload_delay) {
                // A negative restart adds up to max_delay_time of extra wait: with a reload_delay
                // of 2 and 0.5, shots land 2 to 2.5 s apart.
                time = -Random.Range(0f, max_delay_time);
                Shoot();
            }
        }
    }

    public void Attack(Transform target) {
        this.target = target;
    }

    public Transform getTarget() {
        return target;
    }

    public void CeaseFire() {
        target = null;
    }

    private void Shoot() {
        if (ship_ref.weapon_projectile != null && shipController.energy >= ship_ref.energy_usage)
        {
            if (!enabledComp) {
                return;
            }

            if (ship_ref.weapon_sound != null) {
                shipController.audioSource.PlayOneShot(ship_ref.weapon_sound);
            }

            shipController.energy -= ship_ref.energy_usage;

            Vector3 direction = target.position - transform.position;

            Projectile pro = Instantiate(ship_ref.weapon_projectile, transform.position, Quaternion.LookRotation(direction), GameObject.Find("Bullets").transform).GetComponent<Projectile>();

            // Keeps the projectile from hitting the ship that fired it.
            Physics.IgnoreCollision(pro.GetComponent<BoxCollider>(), transform.parent.GetComponent<BoxCollider>());

            // Four below the team's ship layer, e.g. 28 gives 24, matching MapLoader's projectile
            // layer pairs.
            pro.gameObject.layer = ShipController.getLayer(shipController.team_membership) - 4;

            pro.setTarget(target);
            pro.SetReference(ship_ref);
            pro.setOwner(shipController);

        } else {
            target = null;
        }
    }
}
