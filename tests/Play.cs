/*
 * Test helpers that load a scene through the static Player, send it typed commands and look up
 * objects by hierarchy path. Test parallelization is disabled because every helper shares that one
 * Player.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the host's scenes with typed input.</summary>
static class Play
{
    public static void Load(string scene, int frames = 0)
    {
        // Seeding with 1 first makes random values drawn during scene setup repeat across runs.
        Random.InitState(1);
        Player.Start(scene);
        Player.Frames(frames);
    }

    /// <summary>
    /// Replies are joined in command order with no separator, so replies "x" and "y" give "xy".
    /// </summary>
    public static string Run(params string[] commands) => string.Concat(commands.Select(Player.Run));

    public static GameObject Find(string path) => Player.Find(path);
    public static T Find<T>(string path) => Player.Find(path).GetComponent<T>();
    public static ShipController CommandShip => Find<ShipController>("Ships/COMMAND_SHIP(Clone)");
    public static ShipController Enemy => Find<ShipController>("Ships/Enemy");

    /// <summary>The screen point of a world position, as "X Y".</summary>
    public static string At(Vector3 world)
    {
        Vector3 s = Camera.main.WorldToScreenPoint(world);
        // F0 rounds to whole pixels, so (412.6, 90.2) gives "413 90".
        return $"{s.x:F0} {s.y:F0}";
    }

    /// <summary>A ship of ship_types[index] under "Ships", on TEAM1.</summary>
    public static ShipController Spawn(int index, Vector3 position) =>
        Object.Instantiate(ShipTypes.current.ship_types[index].shipPrefab, position, Quaternion.identity, Find("Ships").transform).GetComponent<ShipController>();

    /// <summary>
    /// Lists direct children only, in transform order.
    /// </summary>
    public static GameObject[] Children(string path) => Find(path).transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
}
