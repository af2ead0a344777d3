/*
 * Inspector-set data for one ship type; getName fetches the display name from the SHIPS
 * translation table by type.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class ShipTypeDefinition
{
	public string type;

	public bool isCommandShip;

	public Sprite unitIcon;
	public GameObject shipPrefab;
    public float explosionScale = 20f;

	
    public float previewScale = 1;

	public string getName()
    {
		return Translator.current.getTranslation("SHIPS", type);
    }
}
