using UnityEngine;

/// <summary>
/// Component of computer-controlled ships. An idle ship that is hit turns on the latest of its
/// attackers.
/// </summary>
public class AI : MonoBehaviour
{
    public enum State { IDE, ATTACKED }

    public State AIState = State.IDE;

    public void changeStateToAttacked()
    {
        AIState = State.ATTACKED;

        // Aims at the attacker's hull, as GUIController.AttackWithSelection does.
        ShipController ship = GetComponent<ShipController>();
        ship.AttackTarget(ship.attackers[ship.attackers.Count - 1].transform.Find("Hull"));
    }
}
