using System;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

/// <summary>
/// Singleton that swaps UI Text and HoverText strings for values from the language INI. The section
/// is the scene name and the key is the object path.
/// </summary>
public class Translator : MonoBehaviour {
    public bool logMissingTranslations = false;
	public string language = "en-US";

	public INIParser lang_ini;
	public static Translator current;
    public TextAsset[] languages;

    void Awake() {
        if (Translator.current != null) {
            Destroy(this);
            return;
        }
        // The first instance lives across scene loads and retranslates each newly loaded scene.
        DontDestroyOnLoad(this);
        Translator.current = this;

        SceneManager.sceneLoaded += OnSceneLoaded;

        TranslateScreen();
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
        TranslateScreen();
    }

    public void TranslateScreen() {
        string scenePath = SceneManager.GetActiveScene().name;

        // FindObjectsOfTypeAll also returns inactive objects, so hidden menus are translated too.
        Text[] texts = Resources.FindObjectsOfTypeAll<Text>();

        foreach (Text t in texts) {
            string path = GetGameObjectPath(t.transform);

			string translation = getTranslation(scenePath, path);
			if (translation != null)
			{
				t.text = translation;
			}
        }

		HoverText[] hoverTexts = Resources.FindObjectsOfTypeAll<HoverText>();

		foreach (HoverText h in hoverTexts) {
            // Hover hints use the text path plus ":HOVER", e.g. "Canvas.Play_Button:HOVER".
            string path = GetGameObjectPath(h.transform) + ":HOVER";

			string translation = getTranslation(scenePath, path);
			if (translation != null)
			{
				h.info = translation;
			}
        }
    }

    //gets translation from current scene
	private string getTranslationPrivate(string path)
	{
		return getTranslation(SceneManager.GetActiveScene().name, path);
	}

    //gets translation from misc section
	private string getMiscTranslationPrivate(string path)
	{
		return getTranslation("misc", path);
	}

	//static reference to getTranslationPrivate
	public static string getTranslation(string path)
	{
		// Awake must have run first; a null current throws here.
		return current.getTranslationPrivate(path);
	}	
	
	//static reference to getMiscTranslationPrivate
	public static string getMiscTranslation(string path)
	{
		return current.getMiscTranslationPrivate(path);
	}

	//Called anywhere.
	public string getTranslation(string section, string path)
	{
		// If no asset name equals language, the first asset is used. An empty languages array
		// throws.
		if (lang_ini == null) //the .ini is loaded lazily on first use
		{ //so if there's no .ini loaded, it's time to search for one that matches the config!
			//see if language exists

			foreach (TextAsset i in languages)
			{
				if (i.name == language)
				{
					lang_ini = new INIParser();
					lang_ini.Open(i);
					break;
				}
			}
			if (lang_ini == null)
			{
				//No matching language asset exists, load the first one
				lang_ini = new INIParser();
				lang_ini.Open(languages[0]);
			}
		}

		//retrieve the value, with escape chars and such
        string t = lang_ini.ReadValue(section, path, null);
		// A literal backslash-n in the INI becomes a line break. Null means the key is missing,
		// and the caller leaves the text as it is.
		if(t != null) t = t.Replace("\\n", "\n");

		return t;
	}
	
	/// <summary>
	/// Dotted path from the root with spaces as underscores. Root "Main Menu" with child "Play
	/// Button" gives "Main_Menu.Play_Button".
	/// </summary>
	static string GetGameObjectPath(Transform transform) {
		string path = transform.name;
		while(transform.parent != null) {
			transform = transform.parent;
			path = transform.name + "." + path;
		}
		return path.Replace(" ", "_");
	}
}
