/*
 * Drives combat scenarios in loaded scenes and checks their results with xUnit assertions:
 * asteroid fields, attack orders, homing missiles, shield and hull damage, per-second
 * regeneration, retaliation, the unit panel's system switches, the main-thread dispatcher and
 * laser particle hits. Each test begins with Play.Load on a scene. It then changes ship fields
 * directly or sends simulated input through Play.Run, steps frames with Player.Frames and asserts
 * on ship fields and scene children. Row, In and Click find and press controls inside unit panel
 * rows by ship name and slash-separated child path. Destroyed objects are checked with Unity's
 * overloaded ==, which returns true for a destroyed object, rather than Assert.Null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;
using Part = ShipComponentDefinition.ComponentType;

public class CombatTests
{
    [Fact]
    public void AsteroidsLieAroundTheirFieldHitShipsThroughShieldsAndBreakWhenShot()
    {
        Play.Load("map", 2);
        // The field is placed at z -300 so that its asteroids start away from the command ship and
        // cannot hit it before they are moved.
        var field = Object.Instantiate(ChunkManager.current.asteroidField, new Vector3(0, 0, -300), Quaternion.identity);
        Player.Frames(1);
        var asteroids = field.GetComponentsInChildren<Asteroid>();
        Assert.InRange(asteroids.Length, 5, 14);
        foreach (var a in asteroids)
        {
            Vector3 offset = a.transform.position - field.transform.position;
            // Only the horizontal x/z distance is checked against the 5 to 10 ring; the small
            // tolerances absorb float rounding. Height is checked separately on the next
            // assertion.
            Assert.InRange(Mathf.Pow(offset.x * offset.x + offset.z * offset.z, 0.5f), 4.99f, 10.01f);
            Assert.InRange(offset.y, -30, 29);
        }

        var ship = Play.CommandShip;
        // Putting the asteroid on the ship must cost between 50 and 249 hull points out of 1000
        // while the shield stays at 100, so an asteroid hit goes past the shield. The asteroid
        // itself is destroyed.
        asteroids[0].transform.position = ship.transform.position;
        Player.Frames(1);
        Assert.InRange(ship.health, 751, 950);
        Assert.Equal(100, ship.shield);
        Assert.True(asteroids[0] == null);

        var plasma = ShipComponents.current.GetDefinitionOfComponent(Part.PLASMA_TURRET);
        var shot = Object.Instantiate(plasma.weapon_projectile, asteroids[1].transform.position, Quaternion.identity);
        // SetReference hands the projectile its weapon definition. The shot and the asteroid must
        // both be gone two frames later.
        shot.GetComponent<Projectile>().SetReference(plasma);
        Player.Frames(2);
        Assert.True(asteroids[1] == null && shot == null);
    }

    [Fact]
    public void ARightClickOnAnEnemyMarksItAndTheSelectionFiresAtItsHullUntilCeaseFire()
    {
        Play.Load("map", 2);
        var ship = Play.CommandShip;
        var enemy = Play.Enemy;
        var hull = enemy.transform.Find("Hull");
        // The click at the screen centre selects the command ship. Play.At turns the enemy's world
        // position into screen coordinates for the right click.
        Play.Run("click 960 539", "rclick " + Play.At(enemy.transform.position));
        Assert.Single(Play.Children("Markers"), m => m.name == "AttackMarker(Clone)");
        // Every component must target the enemy's Hull child, not the enemy root.
        Assert.All(ship.components, c => Assert.Same(hull, c.getTarget()));

        Player.Frames(3);
        var shots = Play.Children("Bullets");
        Assert.Equal(2, shots.Length);
        // Player shots are on layer 24; enemy retaliation fire shows up on layer 25 in a later
        // test.
        Assert.All(shots, s => Assert.Equal(24, s.layer));
        Assert.Equal(980, ship.energy);
        Assert.True(ship.health == 1000 && ship.shield == 100);
        Player.Frames(100);
        Assert.True(enemy.health < 300);
        var turret = ship.transform.Find("PLASMA_TURRET");
        // Turret yaw must match the look rotation toward the hull, compared with zero decimal
        // places.
        Assert.Equal(Quaternion.LookRotation(hull.position - turret.position).eulerAngles.y, turret.eulerAngles.y, 0);

        Play.Run("ui Canvas/CeaseFire");
        Assert.All(ship.components, c => Assert.Null(c.getTarget()));
    }

    [Fact]
    public void AMissileHomesOnItsTarget()
    {
        Play.Load("map", 2);
        var enemy = Play.Enemy;
        var missile = ShipComponents.current.GetDefinitionOfComponent(Part.MISSLE_TURRET);
        // The missile starts at (-60, 0, 40) and is rotated by -90 degrees of yaw, so hitting the
        // enemy depends on it turning toward the target.
        var shot = Object.Instantiate(missile.weapon_projectile, new Vector3(-60, 0, 40), Quaternion.Euler(0, -90, 0));
        shot.layer = 24;
        var projectile = shot.GetComponent<Projectile>();
        projectile.SetReference(missile);
        projectile.setTarget(enemy.transform.Find("Hull"));
        Player.Frames(190);
        Assert.Equal(250, enemy.health);
    }

    [Fact]
    public void ShieldsTakeHitsUntilBrokenThenTheHullUntilTheShipExplodes()
    {
        Play.Load("map", 2);
        var ship = Play.CommandShip;
        Play.Run("click 960 539");
        // Arguments here are (attacker, hull damage, shield damage, flag). While the shield is
        // above zero, only the shield loses points: 100 - 60 = 40, then 40 - 60 = -20. The shield
        // may go negative.
        ship.DoDamage(null, 10, 60, false);
        Assert.True(ship.shield == 40 && ship.health == 1000);
        ship.DoDamage(null, 10, 60, false);
        Assert.True(ship.shield == -20 && ship.health == 1000);
        Player.Frames(30);
        // Thirty frames after the shield breaks, the Shield child is hidden and the ship has no
        // Animator component.
        Assert.False(ship.transform.Find("Shield").gameObject.activeSelf);
        Assert.Null(ship.GetComponent<Animator>());
        ship.DoDamage(null, 10, 60, false);
        Assert.Equal(990, ship.health);
        ship.DoDamage(null, 10, 0, true);
        Assert.Equal(980, ship.health);

        // The pointer is moved off the ship and its display is removed before the killing hit.
        // After that hit the ship must be gone, the selection must be empty and the unit panel
        // must have no rows.
        Play.Run("mouse 960 100", "frames 1");
        GUIController.current.removeShipDisplayIfIsShipController(ship);
        ship.DoDamage(null, 980, 0, true);
        Player.Frames(1);
        Assert.True(ship == null);
        Assert.Empty(GUIController.current.selected_ships);
        Assert.Empty(Play.Children("Canvas/UnitPanel"));
        Assert.Equal(new Vector3(30, 30, 30), Play.Find("Explosion(Clone)").transform.localScale);
    }

    /// <summary>Runs until the ship's next per-second tick, starting with the given energy.</summary>
    static void NextSecond(ShipController ship, float energy)
    {
        ship.energy = energy;
        for (int i = 0; i < 60 && ship.energy == energy; i++) Player.Frames(1);
    }

    [Fact]
    public void EnergyAndShieldsRegenerateEachSecondOnlyWhileTheShieldIsUpAndEnergyExceedsTheCost()
    {
        Play.Load("map", 2);
        var ship = Play.CommandShip;
        ship.shield = 50;
        NextSecond(ship, 500);
        // Taken together the assertions imply the rule. Each tick adds 4 energy. When the shield
        // is up, regeneration is on and energy exceeds the cost, the tick also adds 5 shield and
        // takes 5 energy. So 500 becomes 499, 1 becomes 5 with no shield gain, and a shield of 0
        // gives 504 with no gain.
        Assert.True(ship.shield == 55 && ship.energy == 499);
        NextSecond(ship, 1);
        Assert.True(ship.shield == 55 && ship.energy == 5);
        ship.shield = 0;
        NextSecond(ship, 500);
        Assert.True(ship.shield == 0 && ship.energy == 504);
        ship.shield = 50;
        ship.shieldRegen = false;
        NextSecond(ship, 500);
        Assert.True(ship.shield == 50 && ship.energy == 504);
    }

    [Fact]
    public void ADisabledWeaponKeepsItsTargetAndAWeaponWithoutEnergyDropsIt()
    {
        Play.Load("map", 2);
        var ship = Play.CommandShip;
        var hull = Play.Enemy.transform.Find("Hull");
        // Disabled components must keep their target but fire nothing.
        foreach (var c in ship.components) c.enabledComp = false;
        ship.AttackTarget(hull);
        Player.Frames(60);
        Assert.Empty(Play.Children("Bullets"));
        Assert.All(ship.components, c => Assert.Same(hull, c.getTarget()));

        foreach (var c in ship.components) c.enabledComp = true;
        // At 5 energy, enabled weapons still fire nothing, and each of them drops its target.
        ship.energy = 5;
        Player.Frames(60);
        Assert.Empty(Play.Children("Bullets"));
        Assert.All(ship.components, c => Assert.Null(c.getTarget()));
    }

    [Fact]
    public void AnEnemyHitByAnotherTeamFiresBackAtItsFirstAttacker()
    {
        Play.Load("map", 2);
        var enemy = Play.Enemy;
        var ai = enemy.GetComponent<AI>();
        var ally = Play.Spawn(2, new Vector3(100, 0, 40));
        // Damage from this TEAM2 ship must leave the AI at IDE and record no attacker.
        ally.team_membership = ShipController.TEAM.TEAM2;
        enemy.DoDamage(ally, 1, 1, false);
        Assert.Equal(AI.State.IDE, ai.AIState);
        Assert.Empty(enemy.attackers);

        var ship = Play.CommandShip;
        enemy.DoDamage(ship, 1, 1, false);
        Assert.Equal(AI.State.ATTACKED, ai.AIState);
        Assert.Same(ship.transform.Find("Hull"), enemy.components[0].getTarget());
        Player.Frames(1);
        // One frame after the hit, the first component's yaw lies between 240 and 359, turned
        // toward the attacker.
        Assert.InRange(enemy.components[0].transform.eulerAngles.y, 240, 359);
        enemy.DoDamage(Play.Spawn(1, new Vector3(-40, 0, 0)), 1, 1, false);
        // A second attacker is recorded, but the target stays on the first attacker's hull.
        Assert.Equal(2, enemy.attackers.Count);
        Assert.Same(ship.transform.Find("Hull"), enemy.components[0].getTarget());
        Player.Frames(2);
        Assert.Equal(25, Assert.Single(Play.Children("Bullets")).layer);
    }

    static GameObject Row(string shipName) =>
        Play.Children("Canvas/UnitPanel").Single(r => r.GetComponentInChildren<HoverText>().info == shipName);

    /// <summary>
    /// Walks the path one segment at a time with Transform.Find. A missing segment yields null, and
    /// the next step then throws a NullReferenceException.
    /// </summary>
    static GameObject In(GameObject row, string path)
    {
        var target = row.transform;
        foreach (string name in path.Split('/')) target = target.Find(name);
        return target.gameObject;
    }

    static void Click(GameObject row, string path) => EventSystem.current.Click(In(row, path));

    [Fact]
    public void TheUnitPanelSwitchesSystemsRestartsBrokenShieldsAndKeepsOneType()
    {
        Play.Load("map", 2);
        var ship = Play.CommandShip;
        var cruiser = Play.Spawn(1, new Vector3(20, 0, 0));
        // One frame lets the spawned cruiser appear; the full-screen drag then selects both own
        // ships.
        Play.Run("frames 1", "drag 10 10 1910 1070");
        var grid = "Button/StatusPane/Grid/";
        // Each row hides toggles for systems its ship type lacks: missiles on the command ship,
        // shield recharge on the cruiser.
        Assert.False(In(Row("Command ship"), grid + "EnableMissles").activeSelf);
        Assert.False(In(Row("Cruiser"), grid + "EnableShieldRecharge").activeSelf);

        // A toggle affects only the ship in its own row; the assertions check the other ship's
        // matching system is unchanged.
        Click(Row("Cruiser"), grid + "EnableMissles/Toggle");
        Assert.False(cruiser.components.Single(c => c.type == Part.MISSLE_TURRET).enabledComp);
        Assert.True(cruiser.components.Single(c => c.type == Part.LASER_TURRET).enabledComp);
        Click(Row("Command ship"), grid + "EnableLaserTurrets/Toggle");
        Assert.False(ship.components.Single(c => c.type == Part.LASER_TURRET).enabledComp);
        Assert.True(cruiser.components.Single(c => c.type == Part.LASER_TURRET).enabledComp);
        Click(Row("Command ship"), grid + "EnableShieldRecharge/Toggle");
        Assert.False(ship.shieldRegen || cruiser.shieldRegen);

        // Two hundred shield damage breaks the shield. After 30 frames only that ship's row shows
        // the RestartPane.
        ship.DoDamage(null, 0, 200, false);
        Player.Frames(30);
        Assert.True(In(Row("Command ship"), "Button/StatusPane/RestartPane").activeSelf);
        Assert.False(In(Row("Cruiser"), "Button/StatusPane/RestartPane").activeSelf);
        ship.energy = 500;
        Click(Row("Command ship"), "Button/StatusPane/RestartPane");
        Player.Frames(55);
        // After the restart click, 55 frames leave the shield at 25 and energy under 10, out of
        // the 500 set before the click.
        Assert.True(ship.shield == 25 && ship.energy < 10);
        Assert.True(ship.transform.Find("Shield").gameObject.activeSelf);

        // SelectAll in a row narrows the selection to that ship alone.
        Click(Row("Cruiser"), "SelectAll");
        Assert.Equal(new[] { cruiser }, GUIController.current.selected_ships);
        Play.Run("click " + Play.At(Play.Enemy.transform.position));
        Assert.False(Play.Find("Canvas/UnitPanel/UnitRow(Clone)/Button").activeSelf);
    }

    /// <summary>
    /// Coroutine that logs one entry, yields for one frame, then logs a second entry.
    /// </summary>
    static IEnumerator Steps(List<string> log)
    {
        log.Add("first step");
        yield return null;
        log.Add("second step");
    }

    [Fact]
    public void TheDispatcherRunsWorkFromOtherThreadsOnTheMainThreadInOrder()
    {
        Play.Load("map", 1);
        var log = new List<string>();
        int main = Environment.CurrentManagedThreadId;
        // Both items are enqueued from a worker thread. Join makes sure they are queued before the
        // first assertion.
        var worker = new Thread(() =>
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() => log.Add("action on " + (Environment.CurrentManagedThreadId == main ? "main" : "worker")));
            UnityMainThreadDispatcher.Instance().Enqueue(Steps(log));
        });
        worker.Start();
        worker.Join();
        Assert.Empty(log);
        Player.Frames(1);
        // In the first frame the action runs on the main thread, checked by comparing thread ids,
        // and the coroutine reaches its first yield.
        Assert.Equal(new[] { "action on main", "first step" }, log);
        Player.Frames(1);
        Assert.Equal("second step", log[2]);

        Play.Load("intro");
        // In the intro scene, Instance() throws.
        Assert.Throws<Exception>(() => UnityMainThreadDispatcher.Instance());
    }

    [Fact]
    public void ALaserParticleLowersAnotherShipsShieldByOne()
    {
        Play.Load("map", 2);
        var ship = Play.CommandShip;
        var laser = ship.transform.Find("LASER_TURRET").gameObject;
        // SendMessage calls the turret's OnParticleCollision with the hit object. Hitting the
        // enemy takes one shield point; hitting its own ship leaves the shield at 100.
        laser.SendMessage("OnParticleCollision", Play.Enemy.gameObject);
        Assert.Equal(99, Play.Enemy.shield);
        laser.SendMessage("OnParticleCollision", ship.gameObject);
        Assert.Equal(100, ship.shield);
    }
}
