using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;
/// <summary>
/// Tooltip trigger. The one object named "ToolTipPanel" registers as the shared panel and removes
/// its own component; every other instance shows info in that panel.
/// </summary>
public class HoverText : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler{
    
    private static RectTransform hoverText = null;
    private static int CanvasWidth;

    public static HoverText manager;

    public float width = 250.0f;
    /** The info to display */
    public string info = "Tooltip";

    void Start(){
        if(gameObject.name.Equals("ToolTipPanel")){
            manager = this;
            hoverText = gameObject.GetComponent<RectTransform>();
            gameObject.SetActive(false);
            Destroy(this);
        }
        // Static and shared: the reference width is read once from the object named "Canvas".
        if(CanvasWidth == 0){
            CanvasWidth = Mathf.RoundToInt(GameObject.Find("Canvas").GetComponent<CanvasScaler>().referenceResolution.x);
        }
    }

    /** When the mouse is hovering over this element*/
    public void OnPointerEnter(PointerEventData eventData)
    {
        hoverText.gameObject.SetActive(true);
        hoverText.position = new Vector3(eventData.position.x,eventData.position.y);

        // A width of zero or less keeps the panel's current size.
        if(width > 0){
            hoverText.sizeDelta = new Vector2(width,20);
        }
        hoverText.GetComponentInChildren<Text>().text = info;

        //Do Clamping checks on to see if its out of bounds; the size is in canvas units, scaled to pixels
        float halfWidth = hoverText.sizeDelta.x/2.0f * Screen.width / CanvasWidth;
        if(hoverText.position.x + halfWidth > Screen.width){
            hoverText.position = new Vector3(Screen.width - halfWidth , hoverText.position.y,hoverText.position.z);
        }



    }

    public void OnPointerExit(PointerEventData eventData)
    {
        hoverText.gameObject.SetActive(false);
    }
 
}
