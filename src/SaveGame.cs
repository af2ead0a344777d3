/*
 * Keeps a single game-settings object alive across scene loads. The first instance becomes current
 * and persists; any later instance destroys itself on Awake, so values always come from the first.
 */
using UnityEngine;

public class SaveGame : MonoBehaviour
{
    public static SaveGame current;

    public int command_ship_index;


    public string fleet_name = "Continuity One";
    public string command_ship_name = "DevOne";


    public Color fleetColor = Color.white;

    public bool isNewGame = true;
    public bool allowFriendlyFire = true;

    private void Awake()
    {
        if (current != null)
        {
            Destroy(gameObject);
        } else
        {
            current = this;
            DontDestroyOnLoad(gameObject);
        }
    }

}
