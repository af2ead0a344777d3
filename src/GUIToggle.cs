/*
 * A button that shows or hides a set of GameObjects. Start pre-inverts show, so that its first
 * Toggle applies the inspector value, and the label reads ">" while shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIToggle : MonoBehaviour
{
  public bool show = false;
  public GameObject[] elements;


  // Start is called before the first frame update
  void Start()
  {
        GetComponent<Button>().onClick.AddListener(Toggle);
        show = !show;
   
      Toggle();
  }

  public void Toggle(){
     show = !show;
     GetComponentInChildren<Text>().text = show? ">" : "<";
     foreach(GameObject go in elements){
       go.SetActive(show);
     } 
  }
}
