/*
 * Shows a full-screen splash texture with a timed alpha fade, then loads the main_menu scene after
 * six seconds or on any touch or key.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class Intro : MonoBehaviour {
    public Texture IntroTexture;

    public float fadeSpeed = 0.1f;
    public int drawDepth = -1000;

    float wait, alpha;
    float fadeDir = -1f;
    private bool isLoading = false;

    void FixedUpdate() {
        if(isLoading) return;

        wait += Time.fixedDeltaTime;

        if(Input.touches.Length > 0 || Input.anyKey)
            wait = 6f;

        if(wait >= 6f) {
            isLoading = true;
            SceneManager.LoadScene("main_menu");
        }
    }

    void OnGUI() {
        if(isLoading) return;

        // logo
        if(wait >= 1.7f) {
            // With the default fadeDir of -1 and fadeSpeed 0.1, alpha rises 0.1 per second until
            // 1.7 s (reaching 0.17), falls 0.2 per second to zero, then rises again from 3.5 s.
            if(wait >= 3.5f && wait <= 6f) {
                alpha -= fadeDir * fadeSpeed * Time.deltaTime * 2f;
                alpha = Mathf.Clamp01(alpha);
            } else {
                alpha += fadeDir * fadeSpeed * Time.deltaTime * 2f;
                alpha = Mathf.Clamp01(alpha);
            }
        } else {
            alpha -= fadeDir * fadeSpeed * Time.deltaTime;
            alpha = Mathf.Clamp01(alpha);
        }

        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
        GUI.depth = drawDepth;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), IntroTexture);
    }

    public void fadeIn() {
        fadeDir = -1f;
    }

    public void fadeOut() {
        fadeDir = 1f;
    }
}
