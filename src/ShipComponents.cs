using UnityEngine;

/// <summary>
/// Scene-wide registry mapping each ComponentType to its shared definition; the last instance to
/// wake becomes current.
/// </summary>
public class ShipComponents : MonoBehaviour {
    [SerializeField]
    public ShipComponentDefinition[] shipComponents;

    public static ShipComponents current;
    private void Awake() {
        current = this;
    }

    /// <summary>
    /// Linear search returning the first match; a type with no entry returns null, which
    /// ShipComponent.Start stores and later dereferences.
    /// </summary>
    public ShipComponentDefinition GetDefinitionOfComponent(ShipComponentDefinition.ComponentType type) {
        foreach (ShipComponentDefinition component in shipComponents) {
            if (component.type == type) {
                return component;
            }
        }

        return null;
    }

    public Sprite GetImageOfComponent(ShipComponentDefinition.ComponentType type) {
        foreach (ShipComponentDefinition component in shipComponents) {
            if (component.type == type) {
                return component.img;
            }
        }

        return null;
    }
}
[System.Serializable]
public class ShipComponentDefinition {
    public enum ComponentType {
        /**
         * Thruster for the ship.
         * 
         * -> affects maximum speed of Ship
         * -> affects turn speed
         */
        THRUSTERS,

        /**
         * Plasma turret for the ship.
         * 
         * -> used to shoot at the enemy
         * -> high damage against shields, less damage against hulls
         */
        PLASMA_TURRET,

        /**
         * Laser turret for the ship.
         * 
         * -> used to shoot at the enemy
         * -> high damage against hulls, less damage against shields
         */
        LASER_TURRET,

        /**
         * Missle turret for the ship.
         * 
         * -> used to shoot at the enemy
         * -> increased damage against hulls and shields
         */
        MISSLE_TURRET,

        /**
         * Missle defenses for the ship.
         * 
         * -> used to defend against missles
         * -> completly nulls missles
         */
        MISSLE_DEFENSE,

        /**
         * A hangar of a ship. It holds fighters.
         * 
         * -> used to launch fighters 
         * -> when these are destroyed you can construct new ones at the same hangar
         */
        HANGAR,

        /**
         * Reactor for the ship - as long as any reactor is working you don't get energy deficits (uses of energy are being reduced until you have positive energy)
         * 
         * -> power source for the ship
         */
        REACTOR,

        /**
         * Command bridge for the ship. 
         * 
         * -> pilotbridge for your movement around the galaxy
         * -> allows you to command wings/fleets of ships
         * -> allows you to take all tiny ships out of a storage compartment into space
         */
        COMMAND_BRIDGE,

        /**
         * Scanner for the ship, long range scanner.
         * If this scanner is disabled you can't see any more enemy fleets.
         * 
         * -> increases range of the radar display
         */
        SCANNER,

        /**
         * Shield generator - protects the ship from being directly damaged
         * 
         * -> if enabled shields are given damage
         */
        SHIELD_GENERATOR
    }

    public ComponentType type;
    public string name = string.Empty;

    /**
     * The maximum health / strenght of the component
     */
    public float max_health = 100;
    public Sprite img;

    /**
     * The amount of energy consumed to activate the component
     */
    public float energy_usage = 1;

    /**
     * The delay for activating this component
     */
    public float reload_delay = 2;
    public float speedMultiplier = 1;
    public GameObject weapon_projectile;
    public float lifetime = 5;
    public float damage_against_shields = 1;
    public float damage_against_hull = 1;

    public AudioClip weapon_sound;
    public bool ignoreShields = false;
}
