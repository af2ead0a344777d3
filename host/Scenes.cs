// Stand-in for the Unity player's scenes: intro, main_menu and map with their prefabs, built from
// blank placeholders with only the objects, names, fields and persistent calls that the scripts
// look up or are handed. Numbers are chosen so that each job shows within a few hundred frames.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Part = ShipComponentDefinition.ComponentType;

public static class Scenes
{
    /// <summary>
    /// Engine.Load runs these builders while Awake is held back, so every field and listener set
    /// below is in place before any script wakes.
    /// </summary>
    public static void Register()
    {
        Engine.scenes["intro"] = Intro;
        Engine.scenes["main_menu"] = MainMenu;
        Engine.scenes["map"] = Map;
    }

    static void Intro()
    {
        Make("Intro").AddComponent<Intro>().IntroTexture = new Texture { name = "IntroTexture" };
    }

    static void MainMenu()
    {
        SaveGameAndTranslator();
        var menus = Make("Menus");
        // Make sets world positions, so the main menu sits at z 10, its mount at the origin, the
        // options menu at x 110 and its mount at x 100.
        var main = Make("MainMenu", menus.transform, 0, 0, 10);
        var mainMount = Make("Mount", main.transform).transform;
        var options = Make("OptionsMenu", menus.transform, 110, 0, 0);
        var optionsMount = Make("Mount", options.transform, 100, 0, 0).transform;
        // Turning 90° about y points the options mount along +x, toward the options menu 10 units
        // away, just as the main mount looks along +z at the main menu.
        optionsMount.eulerAngles = new Vector3(0, 90, 0);

        var camera = Make("MenuCamera");
        camera.AddComponent<Camera>();
        var mover = camera.AddComponent<CameraMover>();
        mover.currentMount = mainMount;
        mover.menuParent = menus.transform;
        mover.moveSpeed = mover.rotateSpeed = 5;
        // Each menu's button sends the camera to the other menu's mount, passed as the listener's
        // argument to setMount.
        UIButton("Button", main.transform, 0, 0, 10).onClick.AddPersistentListener(mover, "setMount", optionsMount);
        UIButton("Button", options.transform, 110, 0, 0).onClick.AddPersistentListener(mover, "setMount", mainMount);

        var canvas = Canvas();
        // UI positions are pixels on the 1920×1080 canvas: the toggle at (100, 1000), the element
        // it switches at (100, 950) and the check box below at (100, 900).
        var toggle = UIButton("Toggle", canvas.transform, 100, 1000);
        var element = Make("ToggleElement", canvas.transform, 100, 950);
        element.AddComponent<Image>();
        toggle.gameObject.AddComponent<GUIToggle>().elements = new[] { element };
        var checkBox = Make("CheckBox", canvas.transform, 100, 900);
        checkBox.AddComponent<Image>();
        var box = checkBox.AddComponent<GUIChangeBox>();
        box.enabledColor = Color.green;
        box.disabledColor = Color.red;
        var info = Make("Info", canvas.transform, 1850, 100);
        info.AddComponent<Image>();
        info.AddComponent<HoverText>();

        // AutoRotate gets speed 45 and Rotator a (0, 30, 0) rotation; Show prints a rot entry only
        // once a transform's rotation is non-zero.
        Make("PreviewShip", null, 0, 0, 20).AddComponent<AutoRotate>().speed = 45;
        Make("Planet", null, -50, 0, 40).AddComponent<Rotator>().rotation = new Vector3(0, 30, 0);
    }

    static void Map()
    {
        SaveGameAndTranslator();
        var components = Make("ShipComponents").AddComponent<ShipComponents>();
        // Weapon arguments are hull damage, shield damage and homing: plasma does 10 and 30, laser
        // 30 and 10, and only the missile, 50 and 50, follows its target.
        components.shipComponents = new[] { Weapon(Part.PLASMA_TURRET, 10, 30, false), Weapon(Part.LASER_TURRET, 30, 10, false), Weapon(Part.MISSLE_TURRET, 50, 50, true) };

        // Ship arguments are type, shields, hunter, health, speed and parts: only the command ship
        // has shields and only HUNTER is a hunter, with health 1000, 800 and 300.
        var command = Ship("COMMAND_SHIP", true, false, 1000, 100, Part.PLASMA_TURRET, Part.LASER_TURRET);
        var cruiser = Ship("CRUISER", false, false, 800, 60, Part.MISSLE_TURRET, Part.LASER_TURRET, Part.PLASMA_TURRET);
        var hunter = Ship("HUNTER", false, true, 300, 100, Part.PLASMA_TURRET);
        var types = Make("ShipTypes").AddComponent<ShipTypes>();
        // Each type string repeats the ship_type that Ship set on the matching prefab.
        types.ship_types = new[]
        {
            new ShipTypeDefinition { type = "COMMAND_SHIP", isCommandShip = true, shipPrefab = command, unitIcon = new Sprite { name = "COMMAND_SHIP_ICON" }, explosionScale = 30 },
            new ShipTypeDefinition { type = "CRUISER", shipPrefab = cruiser, unitIcon = new Sprite { name = "CRUISER_ICON" }, explosionScale = 20 },
            new ShipTypeDefinition { type = "HUNTER", shipPrefab = hunter, unitIcon = new Sprite { name = "HUNTER_ICON" }, explosionScale = 10 },
        };
        types.explosionPrefab = Engine.MakePrefab(Make("Explosion"));
        // The shield clips call methods at set times: ShieldFadeOut calls HideShieldObject at 0.5
        // s, its end; ShieldFadeIn calls ShowShieldObject at 0 s and ReinitializeSystems at 1 s,
        // its end.
        types.animator = new RuntimeAnimatorController
        {
            name = "ShieldController",
            animationClips = new[] { Clip("ShieldFadeOut", 0.5f, (0.5f, "HideShieldObject")), Clip("ShieldFadeIn", 1f, (0f, "ShowShieldObject"), (1f, "ReinitializeSystems")) },
        };

        var chunk = Make("Chunk");
        chunk.AddComponent<Chunk>();
        Make("Plane", chunk.transform);
        var asteroid = Make("Asteroid");
        asteroid.AddComponent<Asteroid>();
        asteroid.AddComponent<Rigidbody>().useGravity = false;
        asteroid.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        var field = Make("AsteroidField").AddComponent<AsteroidenFeld>();
        field.asteroids = new[] { Engine.MakePrefab(asteroid) };
        field.range = 10;
        field.min_asteroid_amount = 5;
        field.max_asteroid_amount = 15;
        var chunks = Make("ChunkManager").AddComponent<ChunkManager>();
        chunks.generateChunks = true;
        chunks.chunkPref = Engine.MakePrefab(chunk);
        // The field is built as a scene object and only then marked a prefab; since Awake is held
        // back during the build, it never runs in the scene itself.
        chunks.asteroidField = Engine.MakePrefab(field.gameObject);
        chunks.spaceStation = Engine.MakePrefab(Make("SpaceStation"));

        Make("MapLoader").AddComponent<MapLoader>();
        var ships = Make("Ships");
        Make("Bullets");
        var ground = Make("Ground");
        ground.layer = 8;
        // The ground box is centred at the origin, so it covers x and z from -2000 to 2000, 0.1
        // thick on layer 8, a surface that rays from the camera can hit.
        ground.AddComponent<BoxCollider>().size = new Vector3(4000, 0.1f, 4000);
        var rig = Make("CameraRig", null, 0, 200, -35);
        rig.AddComponent<CameraController>().CheatCruiser = cruiser;
        var camera = Make("Camera", rig.transform, 0, 200, -35);
        // Pitching 80° down from (0, 200, -35) aims the view centre near the origin: the forward
        // ray runs about 203 units to reach y 0, moving z by about +35.
        camera.transform.localEulerAngles = new Vector3(80, 0, 0);
        camera.AddComponent<Camera>();

        var canvas = Canvas();
        var gui = canvas.AddComponent<GUIController>();
        gui.Canvas = (RectTransform)canvas.transform;
        gui.shipdata_display_pane = Make("SystemPane", canvas.transform).transform;
        var display = Make("SystemDisplay");
        display.AddComponent<Image>();
        display.AddComponent<ShipSystemDisplay>();
        gui.systemDisplayPrefab = Engine.MakePrefab(display);
        gui.shipHealthDisplayPaneHover = Make("HealthPane", canvas.transform).transform;
        gui.healthBarPrefab = HealthBar();
        var dragBox = Make("DragBox", canvas.transform);
        dragBox.AddComponent<Image>();
        // The drag box starts inactive, and Show leaves inactive objects out, so it only appears
        // once a script turns it on.
        dragBox.SetActive(false);
        gui.DragBox = (RectTransform)dragBox.transform;
        gui.MarkerParent = Make("Markers").transform;
        gui.navMarkerPrefab = Marker("NavMarker");
        gui.attackMarkerPrefab = Marker("AttackMarker");
        gui.unitPanel = Make("UnitPanel", canvas.transform, 960, 60).transform;
        gui.unitSelectionItem = UnitRow();
        gui.ShipImage = Make("ShipImage", canvas.transform, 100, 100).AddComponent<Image>();
        gui.ShipName = Make("ShipName", canvas.transform, 100, 40).AddComponent<Text>();
        var pause = Make("PauseMenu", canvas.transform, 960, 540);
        UIButton("Back", pause.transform, 960, 540).onClick.AddPersistentListener(gui, "BackToMainMenu");
        pause.SetActive(false);
        gui.pauseMenu = pause.transform;
        UIButton("CeaseFire", canvas.transform, 1800, 60).onClick.AddPersistentListener(gui, "CeaseFireWithSelection");
        gui.cursors = new[] { new Texture2D { name = "cursor_default" }, new Texture2D { name = "cursor_hover" }, new Texture2D { name = "cursor_attack" } };

        Make("UnityMainThreadDispatcher").AddComponent<UnityMainThreadDispatcher>();
        // Instantiate also runs during the build, so the enemy's Awake waits with the rest of the
        // scene; the rename from HUNTER(Clone) lets paths such as Ships/Enemy find it.
        var enemy = UnityEngine.Object.Instantiate(hunter, new Vector3(60, 0, 40), Quaternion.identity, ships.transform);
        enemy.name = "Enemy";
        enemy.GetComponent<ShipController>().team_membership = ShipController.TEAM.TEAM2;
        enemy.AddComponent<AI>();
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        // Parenting without keeping world position and then setting position makes x, y and z
        // world coordinates even for children.
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        g.transform.position = new Vector3(x, y, z);
        return g;
    }

    static Button UIButton(string name, Transform parent, float x, float y, float z = 0)
    {
        var g = Make(name, parent, x, y, z);
        // A button is an image with a Text child at the same world position plus the Button
        // component, which is returned so callers can wire onClick.
        g.AddComponent<Image>();
        Make("Text", g.transform, x, y, z).AddComponent<Text>();
        return g.AddComponent<Button>();
    }

    static void SaveGameAndTranslator()
    {
        Make("SaveGame").AddComponent<SaveGame>().fleetColor = new Color(0.2f, 0.6f, 1f);
        // The language file is read from a lang folder beside the program; if it is missing,
        // ReadAllText throws and the scene build stops.
        string file = Path.Combine(AppContext.BaseDirectory, "lang", "en-US.ini");
        Make("Translator").AddComponent<Translator>().languages = new[] { new TextAsset(File.ReadAllText(file)) { name = "en-US" } };
    }

    /// <summary>Screen space canvas with the shared tooltip panel.</summary>
    static GameObject Canvas()
    {
        // Centred at (960, 540) with a 1920×1080 size, the canvas spans pixels 0 to 1920 and 0 to
        // 1080; its CanvasScaler is what Show uses to treat everything under it as UI.
        var canvas = Make("Canvas", null, 960, 540);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
        canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
        var tip = Make("ToolTipPanel", canvas.transform);
        tip.AddComponent<Image>();
        tip.AddComponent<HoverText>();
        Make("Text", tip.transform).AddComponent<Text>();
        return canvas;
    }

    static ShipComponentDefinition Weapon(Part type, float hull, float shields, bool homing)
    {
        // Each weapon gets its own shot prefab, named like PLASMA_TURRET_SHOT, with a collider and
        // a projectile that homes only when asked.
        var shot = Make(type + "_SHOT");
        var projectile = shot.AddComponent<Projectile>();
        projectile.followTarget = homing;
        projectile.rotation_speed = 5;
        shot.AddComponent<BoxCollider>();
        return new ShipComponentDefinition
        {
            type = type, name = type.ToString(), img = new Sprite { name = type + "_ICON" }, weapon_projectile = Engine.MakePrefab(shot),
            energy_usage = 10, reload_delay = 0.5f, speedMultiplier = 50, lifetime = 4, damage_against_hull = hull, damage_against_shields = shields,
        };
    }

    static GameObject Ship(string type, bool shields, bool hunter, float health, float speed, params Part[] parts)
    {
        var root = Make(type);
        var ship = root.AddComponent<ShipController>();
        ship.ship_type = type;
        ship.hasShields = shields;
        ship.isHunter = hunter;
        // Ships start at full health and, whether or not they have shields, a full shield of 100.
        ship.max_health = ship.health = health;
        ship.max_shield = ship.shield = 100;
        ship.max_speed = speed;
        root.AddComponent<BoxCollider>().size = new Vector3(8, 4, 16);
        // AI aims at an attacker's child named Hull, so this name must stay as it is.
        Make("Hull", root.transform).AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material { name = "Hull" }, new Material { name = "Accent" } };
        Make("SelectionIndicator", root.transform).SetActive(false);
        Make("Shield", root.transform);
        var label = Make("Label", root.transform, 0, 6, 0);
        label.AddComponent<TextMesh>();
        label.SetActive(false);
        for (int i = 0; i < parts.Length; i++)
        {
            // Parts line up along z at height 2, front to back from 4 in steps of 4: the cruiser's
            // MISSLE_TURRET at 4, LASER_TURRET at 0 and PLASMA_TURRET at -4.
            var part = Make(parts[i].ToString(), root.transform, 0, 2, 4 - 4 * i);
            var component = part.AddComponent<ShipComponent>();
            component.type = parts[i];
            component.rotationSpeed = 5;
            part.AddComponent<LookAtTarget>();
            if (parts[i] == Part.LASER_TURRET) part.AddComponent<LaserTurretScript>();
        }
        return Engine.MakePrefab(root);
    }

    static AnimationClip Clip(string name, float length, params (float time, string method)[] events) =>
        new AnimationClip { name = name, length = length, events = events.Select(e => new AnimationEvent { time = e.time, functionName = e.method }).ToArray() };

    static GameObject Marker(string name)
    {
        var marker = Make(name);
        marker.AddComponent<NavMarker>();
        // A marker plays Show by default and calls DestroySelf when the one-second clip ends.
        marker.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { defaultState = "Show", animationClips = new[] { Clip("Show", 1f, (1f, "DestroySelf")) } };
        return Engine.MakePrefab(marker);
    }

    static GameObject HealthBar()
    {
        var bar = Make("HealthBar");
        var healthBar = bar.AddComponent<HealthBar>();
        Image Fill(string name) => Make(name, Make(name + "Frame", bar.transform).transform).AddComponent<Image>();
        healthBar.healthBar = Fill("Health");
        healthBar.shieldBar = Fill("Shield");
        healthBar.energyBar = Fill("Energy");
        return Engine.MakePrefab(bar);
    }

    static GameObject UnitRow()
    {
        var row = Make("UnitRow");
        var item = row.AddComponent<SelectionItem>();
        item.counter = Make("Counter", row.transform).AddComponent<Text>();
        item.displayImage = Make("Icon", row.transform).AddComponent<Image>();
        var name = Make("Name", row.transform);
        name.AddComponent<Image>();
        name.AddComponent<HoverText>();
        UIButton("SelectAll", row.transform, 0, 0).onClick.AddPersistentListener(item, "SelectAllOfMyType");
        // The status pane hangs under a child named Button; its grid holds one object per ship
        // option, each with a Toggle child, e.g.
        // UnitRow/Button/StatusPane/Grid/EnableMissles/Toggle.
        var statusPane = Make("StatusPane", Make("Button", row.transform).transform);
        var grid = Make("Grid", statusPane.transform);
        foreach (string option in new[] { "EnableShieldRecharge", "EnableMissles", "EnableLaserTurrets", "EnablePlasmaTurrets" })
        {
            var toggle = Make("Toggle", Make(option, grid.transform).transform);
            toggle.AddComponent<Image>();
            var box = toggle.AddComponent<GUIChangeBox>();
            box.enabledColor = Color.green;
            box.disabledColor = Color.red;
            toggle.AddComponent<Button>().onClick.AddPersistentListener(item, "ToggleShipOption", box);
        }
        UIButton("RestartPane", statusPane.transform, 0, 0).onClick.AddPersistentListener(item, "RestartSystems");
        return Engine.MakePrefab(row);
    }
}
