/*
 * A clickable UI checkbox: each pointer click flips isChecked and recolours the required Image
 * with enabledColor or disabledColor. Start paints the colour for the initial isChecked value.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;
[RequireComponent(typeof(Image))]
public class GUIChangeBox : MonoBehaviour, IPointerClickHandler
{
     public Color enabledColor;
     public Color disabledColor;

     public bool isChecked = true;

     void Start(){
            updateImage();
     }

      void Toggle(){
          isChecked = !isChecked;
          updateImage();
      }

      void updateImage(){
            if(isChecked){
                GetComponent<Image>().color = enabledColor;
            } else  {
                GetComponent<Image>().color = disabledColor;
            }
      }

      public void OnPointerClick(PointerEventData eventData){
        Toggle();
     }
}
