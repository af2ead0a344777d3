/*
 * Puts a UI image over a ship component's screen position using the component's ship_ref.img
 * sprite; setDisplayComponent must run first, and without a sprite the display destroys itself.
 */
using UnityEngine;

using UnityEngine.UI;

public class ShipSystemDisplay : MonoBehaviour
{
	private ShipComponent comp;
	private Image image_comp;
	private RectTransform rect_trans;

	public void setDisplayComponent(ShipComponent comp)
    {
		this.comp = comp;
		image_comp = GetComponent<Image>();
		rect_trans = GetComponent<RectTransform>();
		updateDisplay();
	}

	public void updateDisplay()
    {
		if (comp.ship_ref.img == null)
        {
			Destroy(gameObject);
			return;
        }
		image_comp.sprite = comp.ship_ref.img;
		rect_trans.position = Camera.main.WorldToScreenPoint(comp.transform.position);
    }
}
