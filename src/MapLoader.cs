using UnityEngine;

public class MapLoader : MonoBehaviour {


    // Start is called before the first frame update
    void Start()
    {
        // Collision rules are global and persist across scenes; they are set once per map load,
        // before any ships spawn.
        Physics.IgnoreLayerCollision(9, 9);
        Physics.IgnoreLayerCollision(9, 8);

        Physics.IgnoreLayerCollision(24, 8);
        Physics.IgnoreLayerCollision(25, 8);
        Physics.IgnoreLayerCollision(26, 8);
        Physics.IgnoreLayerCollision(27, 8);

        //projectiles of the same team ignore each other
        Physics.IgnoreLayerCollision(24, 24);
        Physics.IgnoreLayerCollision(25, 25);
        Physics.IgnoreLayerCollision(26, 26);
        Physics.IgnoreLayerCollision(27, 27);

        //projectiles of different teams ignore each other
        Physics.IgnoreLayerCollision(24, 25);
        Physics.IgnoreLayerCollision(24, 26);
        Physics.IgnoreLayerCollision(24, 27);
        Physics.IgnoreLayerCollision(25, 26);
        Physics.IgnoreLayerCollision(25, 27);
        Physics.IgnoreLayerCollision(26, 27);

        //projectiles ignore their own team's ships unless I allow friendly fire
        Physics.IgnoreLayerCollision(24, 28, !SaveGame.current.allowFriendlyFire);
        Physics.IgnoreLayerCollision(25, 29, !SaveGame.current.allowFriendlyFire);
        Physics.IgnoreLayerCollision(26, 30, !SaveGame.current.allowFriendlyFire);
        Physics.IgnoreLayerCollision(27, 31, !SaveGame.current.allowFriendlyFire);
        

        if (SaveGame.current.isNewGame) {
            //create ships for a new game
            ShipController command_ship = Instantiate(ShipTypes.current.ship_types[SaveGame.current.command_ship_index].shipPrefab, GameObject.Find("Ships").transform).GetComponent<ShipController>();
            command_ship.transform.position = Vector3.zero;
            command_ship.team_membership = ShipController.TEAM.TEAM1;

            command_ship.gameObject.AddComponent<CommandShipController>();

            // Chunk loading follows the command ship.
            ChunkManager.current.orientingObject = command_ship.gameObject;

            Debug.Log("Started new game with " + ShipTypes.current.ship_types[SaveGame.current.command_ship_index].type);
        }
    }
}
