/*
 * Drives a ship toward a target point on the x/z plane, regenerates energy and shields once per
 * second, and applies damage and death. Start gathers the child ShipComponents, tints TEAM1 accent
 * materials, adds an AudioSource and sets the team layer. It also copies max speed and
 * acceleration into the _temp fields that Update actually uses. Other code steers through
 * setTargetVector and fires through AttackTarget and CeaseFire, which forward to every component.
 * DoDamage drains shields before hull unless told otherwise, plays ShieldFadeOut through an added
 * Animator when the shield breaks, and destroys the ship at zero health.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipController : MonoBehaviour
{
	public ShipComponent[] components;


	public bool hasShields = false;
	public bool isHunter = false;
	public float current_speed = 0f;
	public Vector3 target_position;

	public float healthBarOffset = 10f;

	public TEAM team_membership;
	public string ship_type;

	public bool isSelected = false;

	private Transform selectionIndicator;
	public AudioSource audioSource;

	private float timeOver = 0f;
	

    /* Speed, Health and other settings */
    public float max_health = 1000f;
    public float health = 1000f;

    public float max_shield = 1000f;
    public float shield = 1000f;
    public float shieldRegenPerTick = 5f;

    public float max_energy = 1000f;
    public float energy = 1000f;
    public float energy_regen = 4f;

    public float rotation_speed = 3f;

    public bool shieldRegen = true;

    public float max_speed = 100f;
    /// <summary>
    /// Update reads these temp values, not max_speed and max_accleration; Start overwrites them
    /// with those maxima.
    /// </summary>
    [HideInInspector]
    public float max_speed_temp = 100;
    public float max_accleration = 10f;
    [HideInInspector]
    public float max_accleration_temp = 10;
    
    /* UI List */
    public List<ShipController> attackers = new List<ShipController>();
    
	// Start is called before the first frame update
	void Start()
	{
		target_position = transform.position;
		components = transform.GetComponentsInChildren<ShipComponent>();
		selectionIndicator = transform.Find("SelectionIndicator");


		// Ships of the first team get the fleet color
		if (team_membership == TEAM.TEAM1)
		{
			var hull = transform.Find("Hull");
			if (hull.GetComponent<MeshRenderer>()) {
				foreach (var material in hull.GetComponent<MeshRenderer>().materials) {
					// Reading renderer.materials returns instanced copies whose names end in "
					// (Instance)", so both names are checked.
					if (material.name.Equals("Accent") || material.name.Equals("Accent (Instance)")) {
						material.color = SaveGame.current.fleetColor;
					}
				}
			}
		}
		audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.spatialBlend = 1f;
		// Layers 28 to 31 separate the four teams.
		gameObject.layer = getLayer(team_membership);
		max_accleration_temp = max_accleration;
		max_speed_temp = max_speed;
	}

	private void FixedUpdate()
    {
        timeOver += Time.fixedDeltaTime;

		// Every second
        if (timeOver >= 1)
        {
            // Reset Timer
            timeOver = 0;

            // Energy Regeneration
            energy += energy_regen;
            if (energy > max_energy)
                energy = max_energy;

            // Regeneration needs a shield above zero, so a broken shield stays down until
            // ReinitializeSystems sets it to a quarter. From 998 with 5 per tick, the shield
            // clamps to 1000 and energy still drops by 5.
            if (hasShields && shieldRegen && shield < max_shield && shield > 0f && energy > shieldRegenPerTick)
            {
                shield += shieldRegenPerTick;
                if (shield > max_shield)
                    shield = max_shield;
                energy -= shieldRegenPerTick;
            }
            if (energy < 0)
                energy = 0;
        }
    }

    public void setSelected(bool isSelected)
    {
		this.isSelected = isSelected;
		selectionIndicator.gameObject.SetActive(isSelected);
    }

	public void setTargetVector(Vector3 towards)
	{
		target_position = towards;
		float distance = Vector3.Distance(transform.position, towards);


		// A target within 15 units, measured in 3D, is replaced by the current position, so the
		// ship stops.
		if (distance < 15)
		{
			// Stop
			target_position = transform.position;
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Distance / Speed Calculation.
		float distance_to_target_2d = Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(target_position.x, target_position.z));
		// Arrival is measured on x/z only, so height differences never keep the ship moving.
		if (distance_to_target_2d > 2f)
		{
			var t_pos = target_position - transform.position;
			var q = Quaternion.LookRotation(t_pos);
			// The ship turns to face away from the target and moves along its local -z, which then
			// points at the target.
			transform.rotation = Quaternion.Lerp(transform.rotation,
				Quaternion.AngleAxis(180f, Vector3.up) * q,
				rotation_speed * Time.deltaTime);

			current_speed += max_accleration_temp * Time.deltaTime;
			if (current_speed > max_speed_temp)
				current_speed = max_speed_temp;

			// Within 100 units this replaces the accelerated speed. With max_speed_temp 100, a
			// distance of 50 gives 50, and a distance of 5 is raised to 10 and gives 10.
			if (distance_to_target_2d < 100)
			{
				current_speed = ((distance_to_target_2d < 10) ? 10 : distance_to_target_2d) / 100 * max_speed_temp;
			}

			transform.Translate(new Vector3(0, 0, -current_speed * Time.deltaTime));
            GUIController.current.MoveEvent();
        }
        else
        {
			// When we are close, then we dont gonna move.
            current_speed = 0f;
		}
		
	}

	private void OnMouseEnter()
    {
		if (team_membership == TEAM.TEAM1) GUIController.current.setCursor(GUIController.CURSOR_HOVER);
		else GUIController.current.setCursor(GUIController.CURSOR_ATTACK);

		// Input.mousePosition counts from the bottom, so the panel opens only above the lowest 30%
		// of the screen, and never for hunters.
		if (Input.mousePosition.y > Screen.height / 100f * 30f && !isHunter)
		{
			GUIController.current.setShipForDisplay(this);
		}
	}

	private void OnMouseExit()
	{
		GUIController.current.setCursor(GUIController.CURSOR_DEFAULT);
		GUIController.current.removeShipDisplay();
	}

	public void AttackTarget(Transform t)
    {
        foreach (ShipComponent s in components)
        {
            s.Attack(t);
        }
    }

	public void CeaseFire()
    {
		foreach (ShipComponent s in components)
		{
			s.CeaseFire();
		}
    }

	public void RestartSystems()
    {
		Animator anim = this.gameObject.AddComponent<Animator>();
		anim.runtimeAnimatorController = ShipTypes.current.animator;

		anim.Play("ShieldFadeIn");
	}

	public void ReinitializeSystems()
    {
		// Restarts with a quarter of the shield and no energy, then removes the Animator added for
		// the shield animation.
		shield = max_shield / 4;
		energy = 0f;
		try
        {
			Destroy(this.GetComponent<Animator>());
        }
		catch
        {
			// No Animator Attached
        }
	}

	public void DoDamage(ShipController damager, float hullDamage, float shieldDamage, bool ignoreShields)
    {
		// Ship Attacked - alert own AI
		if (damager != null && damager.team_membership != this.team_membership)
        {
			var ai = this.GetComponent<AI>();
			if (ai != null) {
				// Each qualifying hit adds the damager again, so attackers can hold duplicates. It
				// is only filled when this ship has an AI component.
				attackers.Add(damager);
				if (ai.AIState == AI.State.IDE)
				{
					ai.changeStateToAttacked();
				}
			}
        }


		if (ignoreShields || !hasShields)
        {
			health -= hullDamage;
        }
        else
        {
            // Shield damage applies only while the shield is positive, and the hit that breaks it
            // does no hull damage. At shield 30, a shield damage of 50 leaves -20 and starts the
            // fade-out; later hits go to health.
            if (shield > 0)
            {
                shield -= shieldDamage;
				if (shield <= 0)
                {
					Animator anim = this.gameObject.AddComponent<Animator>();
					anim.runtimeAnimatorController = ShipTypes.current.animator;
					anim.Play("ShieldFadeOut");

				}
            }
            else
            {
                health -= hullDamage;
			}
		}
        
		
		if (health <= 0)
        {
			// Ship dead
			try
            {

				float scale = ShipTypes.current.getDefintionFromType(ship_type).explosionScale;
				var s = Instantiate(ShipTypes.current.explosionPrefab, transform.Find("Hull").position, transform.rotation);
				s.transform.localScale = new Vector3(scale, scale, scale);
				GUIController.current.removeShipFromSelection(this);
				GUIController.current.removeShipDisplayIfIsShipController(this);
			}
			catch
            {
            }
			
			Destroy(gameObject);
        }
        else
        {
			GUIController.current.updateHealthBarIfVisible(this);
        }
    }

	public void HideShieldObject()
    {
		// Hides the shield, removes the animator added on shield loss and refreshes the
		// selection's system-error display.
		transform.Find("Shield").gameObject.SetActive(false);

		try
        {
			this.GetComponent<Animator>().enabled = false;
			Destroy(this.GetComponent<Animator>());
		}
		catch
        {

        }

		GUIController.current.updateShipSelectionSystemError();
    }

	public void ShowShieldObject()
    {
		transform.Find("Shield").gameObject.SetActive(true);
    }

	public static int getLayer(ShipController.TEAM t)
    {
        switch (t)
        {
			case TEAM.TEAM1:
				return 28;
			case TEAM.TEAM2:
				return 29;
			case TEAM.TEAM3:
				return 30;
			case TEAM.TEAM4:
				return 31;
        }
		// Any other value falls back to layer 0, Unity's Default layer.
		return 0;
    }

	public enum TEAM
    {
		TEAM1 = 0,
		TEAM2 = 1,
		TEAM3 = 2,
		TEAM4 = 3,
    }
}
