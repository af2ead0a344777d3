using UnityEngine;

public class CommandShipController : MonoBehaviour
{
    private void Start()
    {
        //get all TextMesh of the ship so the player name can be correctly displayed
        TextMesh[] text_meshs = GetComponentsInChildren<TextMesh>(true);
        foreach (TextMesh label in text_meshs){
            label.text = (SaveGame.current.command_ship_name);
            label.gameObject.SetActive(true);
        }
    }
}
