/*
 * Fills and drives one row of the selection panel for a single ship type. setData stores the type,
 * sets the icon, count and tooltip name, and shows the restart pane through checkSystemError. It
 * then walks the option checkboxes under Button/StatusPane/Grid, hiding each one whose system the
 * type's prefab lacks and otherwise unchecking it if a relevant selected ship has that system off;
 * the whole Button is hidden when no option remains. The button handlers act on GUIController's
 * selected_ships filtered by this row's type: ToggleShipOption writes a checkbox value back,
 * SelectAllOfMyType narrows the selection and RestartSystems restarts shields.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectionItem : MonoBehaviour
{

    public Text counter;
    public Image displayImage;

    /// <summary>
    /// Its type field filters the selected ships that every handler touches, and its shipPrefab
    /// decides which options exist. setData must run before any handler uses it.
    /// </summary>
    private ShipTypeDefinition type;

    /// <summary>
    /// count is shown as the badge, and name becomes the row's tooltip text.
    /// </summary>
    public void setData(ShipTypeDefinition type, int count, string name)
    {
        this.type = type;

        // Option buttons are hidden when the single selected ship is not on the player's TEAM1.
        if(GUIController.current.selected_ships.Count == 1 && GUIController.current.selected_ships[0].team_membership != ShipController.TEAM.TEAM1){
            transform.Find("Button").gameObject.SetActive(false);
        }
        setImageAndAmount(type.unitIcon, count);
        setShipName(name);

        checkSystemError();
        // Becomes true once any option applies to the prefab. If none applies, the Button is
        // hidden at the end.
        bool isVisible = false;

        //Iterate through the statis options to see which ones are correct
        foreach (Transform child in transform.Find("Button").Find("StatusPane").Find("Grid").transform){
            switch(child.name){
                case("EnableShieldRecharge"):
                    // hasShields is read from the prefab, so whether the option exists depends on
                    // the type and not on the selected ships.
                    if(!type.shipPrefab.GetComponent<ShipController>().hasShields){
                        child.gameObject.SetActive(false);
                    } else {
                        isVisible = true;


                        //Figure out if group has shields off
                        foreach (ShipController sc in GUIController.current.selected_ships)
                        {
                                if(!sc.shieldRegen)
                                {
                                    child.GetComponentInChildren<GUIChangeBox>().isChecked = false;
                                    break;
                                }
                        }
                    }


                break;
                case("EnableMissles"):
                if(!containsComponent(type.shipPrefab,ShipComponentDefinition.ComponentType.MISSLE_TURRET)){
                        child.gameObject.SetActive(false);
                    } else {
                        isVisible = true;

                        //Figure out if group has missiles off
                        foreach (ShipController sc in GUIController.current.selected_ships)
                        {
                            // Ships of other types share the selection but belong to other rows,
                            // so they are skipped.
                            if(sc.ship_type != type.type){
                                continue;
                            }
                            //figure out if ship has this equipped
                            foreach (ShipComponent shipComponent in sc.components)
                            {
                             if(shipComponent.type == ShipComponentDefinition.ComponentType.MISSLE_TURRET && shipComponent.enabledComp == false){
                                    child.GetComponentInChildren<GUIChangeBox>().isChecked = false;
                                    // This break leaves only the component loop. The outer loop
                                    // keeps going, but the box is already cleared.
                                    break;
                                }
                            }
                        }
                    }
                break;
                case("EnableLaserTurrets"):
                if(!containsComponent(type.shipPrefab,ShipComponentDefinition.ComponentType.LASER_TURRET)){
                        child.gameObject.SetActive(false);
                    } else {
                        isVisible = true;

                        //Figure out if group has laser turrets off
                        foreach (ShipController sc in GUIController.current.selected_ships)
                        {
                            if(sc.ship_type != type.type){
                                continue;
                            }

                            //figure out if ship has this equipped
                            foreach (ShipComponent shipComponent in sc.components)
                            {
                                if(shipComponent.type == ShipComponentDefinition.ComponentType.LASER_TURRET && shipComponent.enabledComp == false){
                                    child.GetComponentInChildren<GUIChangeBox>().isChecked = false;
                                    break;
                                }
                            }
                        }
                    }
                break;

                case("EnablePlasmaTurrets"):
                if(!containsComponent(type.shipPrefab,ShipComponentDefinition.ComponentType.PLASMA_TURRET)){
                        child.gameObject.SetActive(false);
                    } else {
                        isVisible = true;

                        //Figure out if group has plasma turrets off
                        foreach (ShipController sc in GUIController.current.selected_ships)
                        {
                            if(sc.ship_type != type.type){
                                continue;
                            }

                            //figure out if ship has this equipped
                            foreach (ShipComponent shipComponent in sc.components)
                            {
                                if(shipComponent.type == ShipComponentDefinition.ComponentType.PLASMA_TURRET && shipComponent.enabledComp == false){
                                    child.GetComponentInChildren<GUIChangeBox>().isChecked = false;
                                    break;
                                }
                            }
                        }
                    }
                break;
                default:
                break;

            }
        }

        if(!isVisible){
            transform.Find("Button").gameObject.SetActive(false);
        }


    }

    /// <summary>
    /// Shows the RestartPane when at least one selected ship of this type has shields at or below
    /// zero and either has no Animator or has a disabled one. Otherwise it hides the pane.
    /// </summary>
    public void checkSystemError(){
        bool should_show_option = false;

        foreach(ShipController sc in GUIController.current.selected_ships){
            //Skip all other ship that do not match the one in the panel
            if(sc.ship_type != type.type){
                continue;
            }

            //if sheild are dowm and the Burning Animation is show indicate manual shield restart need
            if(sc.hasShields && sc.shield <= 0.0f){
                // Example: a ship at shield 0 with an enabled Animator does not count, but the
                // same ship with its Animator disabled does.
                if(sc.gameObject.GetComponent<Animator>() == null || !sc.gameObject.GetComponent<Animator>().enabled){
                    should_show_option = true;
                    break;
                }
            }
        }

        // The pane's state is set on every call, so it also hides again once no ship needs a
        // restart.
        transform.Find("Button").Find("StatusPane").Find("RestartPane").gameObject.SetActive(should_show_option);

    }

    /// <summary>
    /// Narrows the selection to ships of this row's type, iterating a copy so that removals do not
    /// disturb the loop.
    /// </summary>
    public void SelectAllOfMyType(){
          ShipController[] list = new ShipController[GUIController.current.selected_ships.Count];
          GUIController.current.selected_ships.CopyTo(list);
          foreach(ShipController sc in list){
            if(sc.ship_type != this.type.type){
              GUIController.current.removeShipFromSelection(sc);
            }
          }
          //Close the help panel just incase the change of ship type would shift the panel out of view
          HoverText.manager.OnPointerExit(null);
    }

    /// <summary>
    /// The option is chosen by the name of the checkbox's parent, using the same names setData
    /// matched, and the checkbox's current isChecked value is copied onto the ships.
    /// </summary>
    public void ToggleShipOption(GUIChangeBox t){
        switch(t.transform.parent.name){
            case("EnableShieldRecharge"):
                // Shield regeneration is applied to every selected ship, not only to those of this
                // type.
                foreach(ShipController sc in GUIController.current.selected_ships){
                    sc.shieldRegen = t.isChecked;
                }
                break;
            case("EnableMissles"):
                foreach(ShipController sc in GUIController.current.selected_ships){
                    if(sc.ship_type != this.type.type){
                        continue;
                    }
                    //figure out if ship has this equipped
                    foreach (ShipComponent shipComponent in sc.components)
                    {
                     // Every matching turret on a ship takes the same value, so mixed states
                     // within one ship become uniform.
                     if(shipComponent.type == ShipComponentDefinition.ComponentType.MISSLE_TURRET){
                            shipComponent.enabledComp = t.isChecked;
                        }
                    }
                }
                break;
            case("EnableLaserTurrets"):
                foreach(ShipController sc in GUIController.current.selected_ships){
                    if(sc.ship_type != this.type.type){
                        continue;
                    }
                    //figure out if ship has this equipped
                    foreach (ShipComponent shipComponent in sc.components)
                    {
                        if(shipComponent.type == ShipComponentDefinition.ComponentType.LASER_TURRET ){
                            shipComponent.enabledComp = t.isChecked;
                        }
                    }
                }
                break;

            case("EnablePlasmaTurrets"):
                foreach(ShipController sc in GUIController.current.selected_ships){
                    if(sc.ship_type != this.type.type){
                        continue;
                    }
                    //figure out if ship has this equipped
                    foreach (ShipComponent shipComponent in sc.components)
                    {
                        if(shipComponent.type == ShipComponentDefinition.ComponentType.PLASMA_TURRET ){
                            shipComponent.enabledComp= t.isChecked;
                        }
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Searches the object and its children for a ShipComponent of the given type. It is used on
    /// the type's prefab to decide whether an option applies at all.
    /// </summary>
    private static bool containsComponent(GameObject obj, ShipComponentDefinition.ComponentType type){
        ShipComponent[] components = obj.GetComponentsInChildren<ShipComponent>();
        foreach(ShipComponent cc in components){
            if(cc.type == type){
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Restarts each selected ship of this type that has shields, skipping ships without shields.
    /// </summary>
    public void RestartSystems(){
        foreach(ShipController sc in GUIController.current.selected_ships){
            //Skip all other ship that do not match the one in the panel
            if(sc.ship_type != type.type){
                continue;
            }
            if(!sc.hasShields){
                continue;
            }
            sc.RestartSystems();
            // Hiding the pane and the tooltip happens inside the loop, so it runs once per
            // restarted ship and not at all if no ship qualifies.
            transform.Find("Button").Find("StatusPane").Find("RestartPane").gameObject.SetActive(false);
            //Close the help panel just incase the change of ship type would shift the panel out of view
            HoverText.manager.OnPointerExit(null);
        }
    }



    public void setImageAndAmount(Sprite displayImage, int count){
        this.displayImage.sprite = displayImage;
        // Badge text is "x" followed by the count, so a count of 3 gives x3.
        counter.text = "x"+count;
    }

    public void setShipName(string name){
        // Uses the first HoverText on this object or its children as the row's tooltip.
        GetComponentInChildren<HoverText>().info = name;
    }

}
