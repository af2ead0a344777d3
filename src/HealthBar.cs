/*
 * Positions a screen-space bar above one ship and fills its health, shield and energy images from
 * that ship's current values. setDisplayComponent binds the ship and must run first, because it
 * caches the RectTransform that updateDisplay moves. Once the ship is destroyed, updateDisplay
 * destroys the bar itself. The bar hides while the ship is behind the camera. Its layout depends
 * on whether the ship has shields or is a hunter.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour {
    public Image healthBar;
    public Image shieldBar;
    public Image energyBar;

    public Color above40Percent = Color.green;
    /// <summary>
    /// Orange: 255, 161, 0 on Color's 0 to 1 scale.
    /// </summary>
    public Color below40Percent = new Color(255 / 255f, 161 / 255f, 0);
    public Color below15Percent = Color.red;

    RectTransform rect_trans;

    [HideInInspector]
    public ShipController shipController;

    public void setDisplayComponent(ShipController shipController) {
        this.shipController = shipController;

        rect_trans = GetComponent<RectTransform>();

        updateDisplay();
    }

    public void updateDisplay() {
        // A destroyed ship compares equal to null in Unity, so the bar removes itself after its
        // ship is gone.
        if (shipController == null) {
            Destroy(gameObject);
            return;
        }

        setHealthDisplay(shipController.health, shipController.max_health);

        setShieldDisplay(shipController.shield, shipController.max_shield);

        setEnergyDisplay(shipController.energy, shipController.max_energy);

        // healthBarOffset lifts the anchor point above the ship before it is projected onto the
        // screen.
        rect_trans.position = Camera.main.WorldToScreenPoint(shipController.transform.position + new Vector3(0, shipController.healthBarOffset, 0));

        // The projected z is depth in front of the camera; zero or less means the ship is behind
        // it.
        if (rect_trans.position.z > 0) {
            gameObject.SetActive(true);

            if (shipController.hasShields) {
                // Bar width follows the screen: 1920 / 7 gives 274 px with integer division.
                rect_trans.sizeDelta = new Vector2(Screen.width / 7, 30);
            } else {
                if (shipController.isHunter) {
                    // Hunters show only health, in a smaller bar; other ships without shields hide
                    // just the shield row.
                    shieldBar.transform.parent.gameObject.SetActive(false);
                    energyBar.transform.parent.gameObject.SetActive(false);

                    rect_trans.sizeDelta = new Vector2(Screen.width / 15, 10);
                } else {
                    shieldBar.transform.parent.gameObject.SetActive(false);
                    rect_trans.sizeDelta = new Vector2(Screen.width / 7, 18);
                }
            }
        } else {
            gameObject.SetActive(false);
        }
    }

    public void setHealthDisplay(float current, float max) {
        // Converts to a percentage: 30 of 200 is 15, which is not below 15, so the bar is orange.
        setHealthDisplay(100 * current / max);
    }

    public void setHealthDisplay(float percent) {
        setFillAmount(healthBar, percent);

        // Below 15 is red, below 40 orange, and anything else green.
        if (percent < 15) {
            healthBar.color = below15Percent;
        } else if (percent < 40) {
            healthBar.color = below40Percent;
        } else {
            healthBar.color = above40Percent;
        }
    }

    public void setShieldDisplay(float current, float max) {
        setShieldDisplay(100 * current / max);
    }

    public void setShieldDisplay(float percent) {
        setFillAmount(shieldBar, percent);
    }


    public void setEnergyDisplay(float current, float max) {
        setEnergyDisplay(100 * current / max);
    }

    public void setEnergyDisplay(float percent) {
        setFillAmount(energyBar, percent);
    }

    private void setFillAmount(Image img, float percent) {
        // Clamped to 0..100, then mapped to the 0..1 fillAmount range.
        if (percent > 100) {
            percent = 100;
        }

        if (percent < 0) {
            percent = 0;
        }

        img.fillAmount = percent / 100f;
    }
}
