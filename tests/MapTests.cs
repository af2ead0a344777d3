/*
 * Checks map-scene behaviour: new-game setup, collision layer rules, fleet colouring, chunk
 * streaming around the command ship, camera rig movement, selection by click and drag, move orders
 * and formations, hover cursors, health bars, the pause menu and cheat codes. Most tests load the
 * map, send input through Play.Run, step frames and read back transforms, ship fields and canvas
 * children. Numbers in the assertions are worked from the input amounts and the frame counts given
 * to Play.Run.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MapTests
{
    [Fact]
    public void ANewGameSetsTheCollisionRulesAndPlacesTheCommandShip()
    {
        // Console output is captured during the load so the start message can be checked. The
        // finally block restores the real output even if loading throws.
        var log = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(log);
        try
        {
            Play.Load("map");
            // Friendly fire is switched off before the next frames. After that, layer 24, which
            // carries player shots, ignores layers 25 and 28, and layer 28 is the command ship's
            // own layer. Layer 29 still collides with it.
            SaveGame.current.allowFriendlyFire = false;
            Player.Frames(2);
        }
        finally { Console.SetOut(stdout); }
        Assert.Contains("Started new game with COMMAND_SHIP", log.ToString());
        Assert.True(Physics.GetIgnoreLayerCollision(9, 8) && Physics.GetIgnoreLayerCollision(24, 25) && Physics.GetIgnoreLayerCollision(24, 28));
        Assert.False(Physics.GetIgnoreLayerCollision(24, 29));

        var ship = Play.CommandShip;
        Assert.Equal(Vector3.zero, ship.transform.position);
        Assert.Equal(ShipController.TEAM.TEAM1, ship.team_membership);
        Assert.Equal(28, ship.gameObject.layer);
        Assert.Equal("DevOne", ship.GetComponentInChildren<TextMesh>().text);
        // Material slot 1 of the hull takes the fleet colour on own ships and stays white on the
        // enemy.
        Assert.Equal(SaveGame.current.fleetColor, ship.transform.Find("Hull").GetComponent<MeshRenderer>().sharedMaterials[1].color);
        Assert.Equal(Color.white, Play.Enemy.transform.Find("Hull").GetComponent<MeshRenderer>().sharedMaterials[1].color);

        SaveGame.current.allowFriendlyFire = true;
        // Reloading the map with friendly fire on makes layers 24 and 28 collide again.
        SceneManager.LoadScene("map");
        Player.Frames(2);
        Assert.False(Physics.GetIgnoreLayerCollision(24, 28));
    }

    /// <summary>
    /// Compares squared distance with the squared range, so no square root is taken. The bound is
    /// strict: (3,2) gives 13 &lt; 16 and is inside range 4, while (4,0) gives 16 and is outside.
    /// </summary>
    static bool Within(Chunk c, Vector2 centre, int range) =>
        (c.chunkpos - centre).x * (c.chunkpos - centre).x + (c.chunkpos - centre).y * (c.chunkpos - centre).y < range * range;

    [Fact]
    public void ChunksAreMadeAroundTheCommandShipAndDroppedFarFromIt()
    {
        Play.Load("map", 55);
        var chunks = Object.FindObjectsOfType<Chunk>();
        // Forty-five is the number of integer chunk positions strictly within radius 4 of the
        // origin: 7 + 14 + 14 + 10 for |x| = 0, 1, 2 and 3.
        Assert.Equal(45, chunks.Length);
        Assert.All(chunks, c => Assert.True(Within(c, Vector2.zero, 4)));
        Assert.Single(Play.Find("ChunkManager/Chunk 0 0").transform.Cast<Transform>());

        // Setting target_position as well keeps the ship from moving back. At 125 units along x,
        // the chunk centre checked afterwards is (5, 0).
        Play.CommandShip.transform.position = Play.CommandShip.target_position = new Vector3(125, 0, 0);
        Player.Frames(52);
        chunks = Object.FindObjectsOfType<Chunk>();
        Assert.All(chunks, c => Assert.True(Within(c, new Vector2(5, 0), 6)));
        Assert.Equal(45, chunks.Count(c => Within(c, new Vector2(5, 0), 4)));
        // Chunk (0,0) is 5 away from the new centre. It is inside the drop range of 6, so it is
        // kept even though it lies outside the creation range of 4.
        Assert.Contains(chunks, c => c.chunkpos == Vector2.zero);

        // Each F3 press toggles the Plane child on every chunk.
        Play.Run("press F3", "frames 1", "release F3");
        Assert.All(chunks, c => Assert.True(c.transform.Find("Plane").gameObject.activeSelf));
        Play.Run("frames 1", "press F3", "frames 1");
        Assert.All(chunks, c => Assert.False(c.transform.Find("Plane").gameObject.activeSelf));
    }

    [Fact]
    public void TheCameraPansZoomsTurnsAndRecentresAndTheHudFollows()
    {
        Play.Load("map", 2);
        var rig = Play.Find("CameraRig").transform;
        var camera = Camera.main.transform;
        Play.Run("click 960 539");
        var bar = Play.Children("Canvas/HealthPane")[0].transform;

        Play.Run("axis Horizontal 0.1", "frames 5");
        // With an axis of 0.1 for five frames, the rig moves to x 50, which is 10 units per frame.
        Assert.Equal(50, rig.position.x, 2);
        // The health bar sits at the screen point 10 units above the selected ship.
        Assert.Equal(Camera.main.WorldToScreenPoint(new Vector3(0, 10, 0)), bar.position);
        Play.Run("axis Horizontal 1", "frames 20", "axis Horizontal 0");
        Assert.Equal(1000, rig.position.x);

        Play.Run("scroll 0.1");
        // Zoom ties the pitch to the height. At height 80 the pitch is 50; it rises 30 degrees
        // over the next 170 units. At 210 that gives 50 + 30 × 130 / 170 ≈ 72.9, and it stays at
        // 80 once the height is 250 or more.
        Assert.Equal(80, rig.position.y);
        Assert.Equal(50, camera.localEulerAngles.x, 2);
        Play.Run("scroll -0.1625");
        Assert.Equal(210, rig.position.y, 2);
        Assert.Equal(50 + 30 * 130 / 170f, camera.localEulerAngles.x, 2);
        Play.Run("scroll -1", "scroll -1");
        Assert.Equal(1000, rig.position.y);
        Assert.Equal(80, camera.localEulerAngles.x, 2);

        Play.Run("axis Rotation 5", "frames 2", "axis Rotation 0");
        // Rotation 5 for two frames gives 10 degrees of yaw.
        Assert.Equal(10, rig.eulerAngles.y, 2);
        Play.Run("press Space", "frames 1", "release Space");
        Assert.Equal(0, rig.position.x, 2);
        // Holding mouse button 2 while moving the mouse on the Y axis drags the rig back, past z
        // -35.
        Play.Run("down 2", "axis Mouse Y 0.01", "frames 1", "up 2", "axis Mouse Y 0");
        Assert.True(rig.position.z < -35);
    }

    [Fact]
    public void LeftShiftSpeedsUpThePan()
    {
        Play.Load("map", 2);
        Play.Run("press LeftShift", "axis Horizontal 0.1", "frames 2");
        // With LeftShift held, two frames at 0.1 reach x 30. That is 15 units per frame, against
        // 10 without the key.
        Assert.Equal(30, Play.Find("CameraRig").transform.position.x, 2);
    }

    [Fact]
    public void ClicksSelectOneShipAndTheDragBoxSelectsTheOwnShipsCountedByType()
    {
        Play.Load("map", 2);
        Play.Spawn(1, new Vector3(30, 0, 0));
        Play.Spawn(1, new Vector3(-30, 0, 0));
        Play.Run("frames 1", "click 960 539");
        var ship = Play.CommandShip;
        Assert.True(ship.isSelected && ship.transform.Find("SelectionIndicator").gameObject.activeSelf);
        Assert.Single(Play.Children("Canvas/HealthPane"));
        var row = Play.Find("Canvas/UnitPanel/UnitRow(Clone)");
        // Rows are grouped by ship type. The counter shows how many of that type are selected.
        Assert.Equal("x1", row.transform.Find("Counter").GetComponent<Text>().text);
        Assert.Equal("COMMAND_SHIP_ICON", row.transform.Find("Icon").GetComponent<Image>().sprite.name);
        Assert.Equal("Command ship", row.GetComponentInChildren<HoverText>().info);

        Play.Run("click 960 200");
        Assert.Empty(GUIController.current.selected_ships);
        Assert.Empty(Play.Children("Canvas/UnitPanel"));
        Assert.Empty(Play.Children("Canvas/HealthPane"));

        Play.Run("drag 10 10 1910 1070");
        Assert.Equal(3, GUIController.current.selected_ships.Count);
        // The drag box selects only own ships; the enemy inside the box is left out.
        Assert.DoesNotContain(Play.Enemy, GUIController.current.selected_ships);
        // The command ship row comes first with x1, then one row for the two cruisers with x2.
        Assert.Equal(new[] { "x1", "x2" }, Play.Children("Canvas/UnitPanel").Select(r => r.transform.Find("Counter").GetComponent<Text>().text));
    }

    [Fact]
    public void ARightClickOnSpaceMovesTheShipWhichStopsThere()
    {
        Play.Load("map", 2);
        var ship = Play.CommandShip;
        Play.Run("click 960 539", "rclick 960 800");
        Vector3 target = ship.target_position;
        // The right click at screen y 800 gives a target between 50 and 70 units ahead on z.
        Assert.InRange(target.z, 50, 70);
        Assert.Single(Play.Children("Markers"));
        Player.Frames(60);
        Assert.Empty(Play.Children("Markers"));
        Player.Frames(300);
        Assert.InRange(Vector3.Distance(ship.transform.position, target), 0, 2);
        Assert.Equal(0, ship.current_speed);

        Play.Run("rclick " + Play.At(ship.transform.position + new Vector3(10, 0, 0)));
        // A right click only 10 units beside the ship sets the target to the ship's current
        // position.
        Assert.Equal(ship.transform.position, ship.target_position);
    }

    [Fact]
    public void SeveralShipsKeepTheirFormationAtTheSlowestSpeed()
    {
        Play.Load("map", 2);
        var cruiser = Play.Spawn(1, new Vector3(20, 0, 10));
        Play.Run("frames 1", "drag 10 10 1910 1070", "rclick 960 800");
        var ship = Play.CommandShip;
        // Formation offsets are kept: the cruiser's target stays 20, 0, 10 from the command
        // ship's.
        Assert.Equal(ship.target_position + new Vector3(20, 0, 10), cruiser.target_position);
        Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(960, 800, 0)), out RaycastHit click, 2000);
        // The group centre, (10, 0, 5), halfway between the two ships, is placed on the clicked
        // point, so the command ship's target is that point minus (10, 0, 5).
        Assert.Equal(new Vector3(click.point.x - 10, 0, click.point.z - 5), ship.target_position);
        // Both ships move at 60, the slowest speed in the group.
        Assert.Equal(60, ship.max_speed_temp);
        Assert.Equal(60, cruiser.max_speed_temp);
        Assert.Equal(2, Play.Children("Markers").Length);
    }

    [Fact]
    public void HoveringAShipSetsTheCursorAndShowsItsSystemsInTheUpperScreen()
    {
        Play.Load("map", 2);
        Play.Run("mouse 960 539", "frames 1");
        Assert.Equal("cursor_hover", Cursor.texture.name);
        // Hovering an own ship shows two system panes and one health pane.
        Assert.Equal(2, Play.Children("Canvas/SystemPane").Length);
        Assert.Single(Play.Children("Canvas/HealthPane"));
        Play.Run("mouse 960 100", "frames 1");
        Assert.Equal("cursor_default", Cursor.texture.name);
        Assert.Empty(Play.Children("Canvas/SystemPane"));
        Assert.Empty(Play.Children("Canvas/HealthPane"));

        Play.Run("mouse " + Play.At(Play.Enemy.transform.position), "frames 1");
        Assert.Equal("cursor_attack", Cursor.texture.name);
        Assert.Empty(Play.Children("Canvas/HealthPane"));
        Play.CommandShip.transform.position = new Vector3(0, 0, -60);
        Play.Run("mouse " + Play.At(new Vector3(0, 0, -60)), "frames 1");
        Assert.Equal("cursor_hover", Cursor.texture.name);
        // After the command ship is moved to (0, 0, -60) and hovered there, the cursor still
        // changes but no health pane appears.
        Assert.Empty(Play.Children("Canvas/HealthPane"));
    }

    [Fact]
    public void TheHealthBarShowsTheShipsStateAndFollowsIt()
    {
        Play.Load("map", 2);
        var ship = Play.CommandShip;
        Play.Run("click 960 539");
        var bar = Play.Find("Canvas/HealthPane").GetComponentInChildren<HealthBar>();
        ship.health = 300;
        ship.shield = 150;
        ship.energy = -5;
        bar.updateDisplay();
        // Fill is health over 1000, so 300 gives 0.3. A shield of 150 is capped at a full bar and
        // energy of -5 shows an empty bar.
        Assert.Equal(0.3f, bar.healthBar.fillAmount, 3);
        Assert.Equal(1, bar.shieldBar.fillAmount);
        Assert.Equal(0, bar.energyBar.fillAmount);
        // Thirty percent health falls in the orange band.
        Assert.Equal(new Color(1, 161 / 255f, 0), bar.healthBar.color);
        Assert.Equal(new Vector2(274, 30), ((RectTransform)bar.transform).sizeDelta);

        ship.transform.position = new Vector3(40, 0, 0);
        bar.updateDisplay();
        Assert.Equal(Camera.main.WorldToScreenPoint(new Vector3(40, 10, 0)), bar.transform.position);
        ship.transform.position = new Vector3(0, 300, -200);
        bar.updateDisplay();
        // With the ship moved to (0, 300, -200), updateDisplay hides the bar.
        Assert.False(bar.gameObject.activeSelf);
        Object.Destroy(ship.gameObject);
        Player.Frames(1);
        // Once the ship is destroyed, updateDisplay removes the bar, and the pane is empty one
        // frame later.
        bar.updateDisplay();
        Player.Frames(1);
        Assert.Empty(Play.Children("Canvas/HealthPane"));
    }

    [Fact]
    public void HealthColoursChangeAtFortyAndFifteenPercentAndLayoutsFollowTheShipKind()
    {
        Play.Load("map", 2);
        var bar = Object.Instantiate(GUIController.current.healthBarPrefab, Play.Find("Canvas").transform).GetComponent<HealthBar>();
        var orange = new Color(1, 161 / 255f, 0);
        // Bands are green from 40 up, orange from 15 to just under 40, and red below 15.
        foreach (var (percent, colour) in new[] { (40f, Color.green), (39.9f, orange), (15f, orange), (14.9f, Color.red) })
        {
            bar.setHealthDisplay(percent);
            Assert.Equal(colour, bar.healthBar.color);
        }

        bar.setDisplayComponent(Play.Enemy);
        // The enemy layout is 128 by 10, with the shield and energy rows hidden.
        Assert.Equal(new Vector2(128, 10), ((RectTransform)bar.transform).sizeDelta);
        Assert.False(bar.shieldBar.transform.parent.gameObject.activeSelf || bar.energyBar.transform.parent.gameObject.activeSelf);
        var cruiser = Play.Spawn(1, new Vector3(20, 0, 0));
        bar = Object.Instantiate(GUIController.current.healthBarPrefab, Play.Find("Canvas").transform).GetComponent<HealthBar>();
        bar.setDisplayComponent(cruiser);
        // The cruiser layout is 274 by 18 and shows only the energy row.
        Assert.Equal(new Vector2(274, 18), ((RectTransform)bar.transform).sizeDelta);
        Assert.True(!bar.shieldBar.transform.parent.gameObject.activeSelf && bar.energyBar.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void EscapeTogglesThePauseMenuAndBackReturnsToTheMainMenu()
    {
        Play.Load("map", 2);
        var pause = Play.Find("Canvas/PauseMenu");
        var save = SaveGame.current;
        Play.Run("press Escape", "frames 1", "release Escape", "frames 1");
        Assert.True(pause.activeSelf);
        Play.Run("press Escape", "frames 1", "release Escape", "frames 1");
        Assert.False(pause.activeSelf);
        Play.Run("press Escape", "frames 1", "release Escape", "ui Canvas/PauseMenu/Back", "frames 1");
        Assert.Equal("main_menu", SceneManager.GetActiveScene().name);
        // Returning to the main menu destroys the old SaveGame and leaves a new current one.
        Assert.True(save == null);
        Assert.True(SaveGame.current != null);
    }

    [Fact]
    public void CheatCodesBoostTheSelectionAndBringACruiser()
    {
        Play.Load("map", 2);
        var ship = Play.CommandShip;
        Play.Run("click 960 539", "type GOTTA GO FAST");
        // The cheat changes the selected ship: maximum speed 200, acceleration 50, rotation speed
        // 2.
        Assert.Equal(200, ship.max_speed_temp);
        Assert.Equal(50, ship.max_accleration_temp);
        Assert.Equal(2, ship.rotation_speed);

        Play.Run("type I HAVE THE POWER");
        var cruiser = Play.Find<ShipController>("Ships/CRUISER(Clone)");
        Assert.Equal(Vector3.zero, cruiser.transform.position);
        Assert.Equal(ShipController.TEAM.TEAM1, cruiser.team_membership);
        // A key pressed between the words breaks the phrase, so no second cruiser appears.
        Play.Run("type I HAVE THE", "press F3", "frames 1", "release F3", "type POWER");
        Assert.Single(Object.FindObjectsOfType<ShipController>(), s => s.ship_type == "CRUISER");
    }
}
