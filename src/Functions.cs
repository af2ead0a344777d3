/*
 * Reports whether a GameObject reference is null or an already destroyed Unity object.
 */
using UnityEngine;
 
public class Functions : MonoBehaviour {
    public static bool isDestroyed(GameObject gobj){
      return (gobj == null || object.ReferenceEquals(gobj, null));
    }
}
