/*
 * Drives the in-game HUD through a static instance that other code reaches via current. It keeps
 * the selected ships together with a per-type count table, and rebuilds the unit panel from that
 * table on every change. It shows component rows and health bars for a chosen ship, draws the drag
 * box, and sends move, attack and cease-fire orders to the selection. A selected ship's health bar
 * survives removeHealthBar, so callers clear the selection flag before removing the bar. MoveEvent
 * refreshes the displays at most once per physics step, because FixedUpdate re-arms the time
 * field.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GUIController : MonoBehaviour {

    /// <summary>
    /// Set in Awake; the most recently woken instance wins.
    /// </summary>
    public static GUIController current;

    public RectTransform Canvas;

    /// <summary>
    /// Indices into the cursors array, passed to setCursor.
    /// </summary>
    public static int CURSOR_DEFAULT = 0;
    public static int CURSOR_HOVER = 1;
    public static int CURSOR_ATTACK = 2;

    /// <summary>
    /// Ship whose components are listed in shipdata_display_pane; null while nothing is on display.
    /// </summary>
    private ShipController display;

    public List<ShipController> selected_ships = new List<ShipController>();

    /// <summary>
    /// Maps ship_type to the number of selected ships of that type; a type's key is removed when
    /// its count drops to zero.
    /// </summary>
    public Dictionary<string, int> table = new Dictionary<string, int>();

    public Transform shipdata_display_pane;
    public GameObject systemDisplayPrefab;

    public Transform shipHealthDisplayPaneHover;
    public GameObject healthBarPrefab;

    /// <summary>
    /// Non-zero only after a physics step and before the next MoveEvent refresh; MoveEvent uses it
    /// as a gate.
    /// </summary>
    float time;

    public RectTransform DragBox;

    public Transform MarkerParent;
    public GameObject navMarkerPrefab;
    public GameObject attackMarkerPrefab;

    public Transform unitPanel;
    public GameObject unitSelectionItem;

    public Image ShipImage;
    public Text ShipName;

    public Transform pauseMenu;

    public Texture2D[] cursors;

    private void Awake() {
        current = this;

        // The table is still empty here, so this only clears whatever sits in the unit panel.
        updateShipSelectionDisplay();
    }

    private void FixedUpdate() {
        time = Time.fixedDeltaTime;
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            TogglePauseMenu();
        }
    }

    /// <summary>
    /// The hotspot is the texture's top-left corner; index is one of the CURSOR_ constants.
    /// </summary>
    public void setCursor(int index) {
        Cursor.SetCursor(cursors[index], Vector2.zero, CursorMode.Auto);
    }

    public void TogglePauseMenu() {
        pauseMenu.gameObject.SetActive(!pauseMenu.gameObject.activeSelf);
    }

    public void BackToMainMenu() {
        // SaveGame survives scene loads, so it is destroyed here; once destroyed, SaveGame.current
        // compares equal to null, and the main menu's own SaveGame can take over.
        Destroy(SaveGame.current.gameObject);
        SceneManager.LoadScene("main_menu");
    }

    public void MoveEvent() {
        // Consumes the gate, so further calls in the same physics step do nothing.
        if (time > 0) {
            time = 0f;

            foreach (Transform child in shipdata_display_pane.transform) {
                child.GetComponent<ShipSystemDisplay>().updateDisplay();
            }

            foreach (Transform child in shipHealthDisplayPaneHover.transform) {
                child.GetComponent<HealthBar>().updateDisplay();
            }
        }
    }

    public void setShipForDisplay(ShipController to_display) {
        // Clears the previous ship's rows and its health bar before display is replaced.
        removeShipDisplay();
        display = to_display;

        // Adds one display row per component of the ship.
        foreach (ShipComponent comp in display.components) {
            GameObject item = Instantiate(systemDisplayPrefab, shipdata_display_pane);
            ShipSystemDisplay displayer = item.GetComponent<ShipSystemDisplay>();
            displayer.setDisplayComponent(comp);
        }

        showHealthBar(to_display);
    }

    public void removeShipDisplay() {
        foreach (Transform child in shipdata_display_pane.transform) {
            Destroy(child.gameObject);
        }

        // Runs before display is nulled, so the old ship's bar is removed unless that ship is
        // selected.
        removeHealthBar(display);

        display = null;
    }

    public void removeShipDisplayIfIsShipController(ShipController sc) {
        // display is null after removeShipDisplay, when no ship is on display.
        if (display != null && display.Equals(sc)) {
            removeShipDisplay();
        }
    }

    public void showHealthBar(ShipController sc) {
        if (sc == null) {
            return;
        }

        // At most one bar per ship: if one already exists, nothing is added.
        foreach (Transform child in shipHealthDisplayPaneHover.transform) {
            if (child.GetComponent<HealthBar>().shipController.Equals(sc)) {
                return;
            }
        }

        GameObject item = Instantiate(healthBarPrefab, shipHealthDisplayPaneHover);
        HealthBar displayer = item.GetComponent<HealthBar>();

        displayer.setDisplayComponent(sc);
    }

    public void updateHealthBarIfVisible(ShipController sc) {
        if (sc == null) {
            return;
        }

        // Refreshes only an existing bar; a ship without a bar gets none.
        foreach (Transform child in shipHealthDisplayPaneHover.transform) {
            if (child.GetComponent<HealthBar>().shipController.Equals(sc)) {
                child.GetComponent<HealthBar>().updateDisplay();
                return;
            }
        }
    }

    public void removeHealthBar(ShipController sc) {
        if (sc == null) {
            return;
        }

        // Selected ships keep their bar even when no longer hovered or displayed.
        if (sc.isSelected) {
            return;
        }

        foreach (Transform child in shipHealthDisplayPaneHover.transform) {
            if (child.GetComponent<HealthBar>().shipController.Equals(sc)) {
                Destroy(child.gameObject);
            }
        }
    }

    public void updateShipSelectionDisplay() {
        // Destroy takes effect at the end of the frame, so the old items are not yet gone when the
        // new ones are added below.
        foreach (Transform t in unitPanel) {
            GameObject.Destroy(t.gameObject);
        }

        // One panel item per ship type, showing that type's definition, its count and its name.
        foreach (string key in table.Keys) {
            GameObject g = Instantiate(unitSelectionItem, unitPanel);
            g.GetComponent<SelectionItem>().setData(ShipTypes.current.getDefintionFromType(key), table[key], ShipTypes.current.getDefintionFromType(key).getName());
        }
    }

    public void updateShipSelectionSystemError() {
        foreach (SelectionItem item in unitPanel.GetComponentsInChildren<SelectionItem>()) {
            item.checkSystemError();
        }
    }

    public void setDragBox(float x, float y, float width, float height) {
        // Any -1 argument hides the box.
        if (x == -1 || y == -1 || width == -1 || height == -1) {
            DragBox.gameObject.SetActive(false);

        } else {
            DragBox.gameObject.SetActive(true);

            // Converts screen pixels to canvas units: a 192 px drag on a 1920 px screen with a
            // 1600-unit canvas gives 160.
            float relativeSizeWidth = (width / Screen.width) * Canvas.sizeDelta.x;
            float relativeSizeHeight = (height / Screen.height) * Canvas.sizeDelta.y;
            DragBox.sizeDelta = new Vector2(relativeSizeWidth, relativeSizeHeight);

            // The position stays in screen pixels; only the size is scaled.
            DragBox.transform.position = new Vector3(x, y, 0);
        }
    }

    public void setShipAsSelection(ShipController sc) {
        removeShipsFromSelection();
        addShipToSelection(sc);
    }

    public void addShipToSelection(ShipController sc) {
        // The list ignores a duplicate, but the type count below still rises on every call, so
        // each ship should be added once.
        if (!selected_ships.Contains(sc)) {
            selected_ships.Add(sc);
        }

        // The selection flag is set before showHealthBar, so the bar then persists.
        sc.setSelected(true);

        if (table.ContainsKey(sc.ship_type)) {
            table[sc.ship_type] = table[sc.ship_type] + 1;
        } else {
            table.Add(sc.ship_type, 1);
        }

        showHealthBar(sc);

        updateShipSelectionDisplay();
    }

    public void removeShipFromSelection(ShipController sc) {
        if (selected_ships.Contains(sc)) {
            selected_ships.Remove(sc);
        }

        sc.setSelected(false);

        if (table.ContainsKey(sc.ship_type)) {
            // Decrements the type count; reaching zero removes the type so no empty entry is shown
            // in the unit panel.
            table[sc.ship_type] = table[sc.ship_type] - 1;

            if (table[sc.ship_type] <= 0) {
                table.Remove(sc.ship_type);
            }
        }

        updateShipSelectionDisplay();

        // setSelected(false) ran first, so removeHealthBar no longer skips this ship.
        removeHealthBar(sc);
    }

    public void toggleShipSelection(ShipController sc) {
        if (selected_ships.Contains(sc)) {
            removeShipFromSelection(sc);
        } else {
            addShipToSelection(sc);
        }
        // Re-syncs the ship's flag with list membership after either branch.
        sc.setSelected(selected_ships.Contains(sc));
    }

    public void removeShipsFromSelection() {
        foreach (ShipController sc in selected_ships) {
            // The flag is cleared before removeHealthBar, so selected ships' bars are destroyed
            // too.
            sc.setSelected(false);

            removeHealthBar(sc);
        }

        // Cleared only after the loop, since a List cannot change while foreach walks it.
        selected_ships.Clear();

        table.Clear();

        updateShipSelectionDisplay();
    }

    public void moveShipsTowards(Vector3 towards) {
        // With several ships, each keeps its offset from the centre of the group's x/z bounding
        // box. Ships at x 0 and 10 give a centre of 5; moving towards x 100 sends them to 95 and
        // 105, keeping their spacing.
        if (selected_ships.Count > 1) {
            //formation

            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);

            // The minimum speed and acceleration are taken over all selected ships, and every
            // order is capped to them so the group moves together.
            float min_speed = float.MaxValue;
            float min_accel = float.MaxValue;
            foreach (ShipController sc in selected_ships) {
                if (sc.transform.position.x < min.x) {
                    min.x = sc.transform.position.x;
                }

                if (sc.transform.position.x > max.x) {
                    max.x = sc.transform.position.x;
                }

                if (sc.transform.position.z < min.y) {
                    min.y = sc.transform.position.z;
                }

                if (sc.transform.position.z > max.y) {
                    max.y = sc.transform.position.z;
                }

                if (sc.max_speed < min_speed) {
                    min_speed = sc.max_speed;
                }

                if (sc.max_accleration < min_accel) {
                    min_accel = sc.max_accleration;
                }
            }

            // The midpoint of the bounding box, not the average of the ship positions.
            Vector2 middle = Vector2.Lerp(min, max, 0.5f);

            // Up to 50 ships get one marker each; larger groups get a single marker at the clicked
            // point.
            bool inserting_marker = selected_ships.Count <= 50;

            if (!inserting_marker) {
                insertNewPosMarker(new Vector2(towards.x, towards.z));
            }

            foreach (ShipController sc in selected_ships) {
                // Only TEAM1 ships take orders, though the bounds above include every selected
                // ship.
                if (sc.team_membership == ShipController.TEAM.TEAM1) {
                    sc.max_accleration_temp = min_accel;
                    sc.max_speed_temp = min_speed;

                    Vector2 target_rel_middle = middle - new Vector2(sc.transform.position.x, sc.transform.position.z);

                    Vector3 target = towards - new Vector3(target_rel_middle.x, 0, target_rel_middle.y);

                    sc.setTargetVector(target);

                    if (inserting_marker) {
                        insertNewPosMarker(new Vector2(target.x, target.z));
                    }
                }
            }
        } else if (selected_ships.Count == 1) {
            //setting target

            if (selected_ships[0].team_membership == ShipController.TEAM.TEAM1) {
                selected_ships[0].setTargetVector(towards);
                // A lone ship moves at its own full limits, undoing any cap from an earlier
                // formation move.
                selected_ships[0].max_speed_temp = selected_ships[0].max_speed;
                selected_ships[0].max_accleration_temp = selected_ships[0].max_accleration;
                insertNewPosMarker(new Vector2(towards.x, towards.z));
            }
        }
    }

    public void AttackWithSelection(ShipController target) {
        if (selected_ships.Count > 0) {
            // Ships aim at the target's child named Hull, not at its root transform.
            Transform hull = target.transform.Find("Hull");

            // The marker is placed at the target's position projected onto y = 0.
            insertAttackMarker(new Vector2(target.transform.position.x, target.transform.position.z));
            foreach (ShipController sc in selected_ships) {
                if (sc.team_membership == ShipController.TEAM.TEAM1) {
                    sc.AttackTarget(hull);
                }
            }
        }
    }

    public void CeaseFireWithSelection() {
        if (selected_ships.Count > 0) {
            foreach (ShipController sc in selected_ships) {
                sc.CeaseFire();
            }
        }
    }

    private void insertNewPosMarker(Vector2 vec) {
        // Markers lie on the y = 0 plane under MarkerParent and use the prefab's own rotation.
        Instantiate(navMarkerPrefab, new Vector3(vec.x, 0, vec.y), navMarkerPrefab.transform.rotation, MarkerParent);
    }

    private void insertAttackMarker(Vector2 vec) {
        Instantiate(attackMarkerPrefab, new Vector3(vec.x, 0, vec.y), attackMarkerPrefab.transform.rotation, MarkerParent);
    }
}
