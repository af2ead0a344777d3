using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour {
    [Header("Graphics Settings")]
    public int qualityLevel;
    /// <summary>
    /// Zero until assigned in the Inspector.
    /// </summary>
    public Vector2 resolution = Vector2.zero;
    // Start is called before the first frame update
    void Start() {
    }
}
