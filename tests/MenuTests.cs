/*
 * Checks the intro and main-menu scenes. It covers the logo fade and scene change, menu switching
 * with the camera glide, the toggle, check box and tooltip widgets, translation and language
 * fallback, the rotating preview objects, and a single SaveGame that lasts across loads. Tests
 * load a scene, press UI elements or keys through Play.Run, step frames, and then read the active
 * scene name, object states and texts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Name of the active scene, read fresh on each access.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void IntroFadesTheLogoInThenOutAndLoadsTheMainMenuAfterSixSeconds()
    {
        Play.Load("intro", 40);
        // The logo alpha is sampled at three points. The middle sample must be the highest, so the
        // logo fades in and then out.
        float early = GUI.drawnColor.a;
        Player.Frames(45);
        float peak = GUI.drawnColor.a;
        Player.Frames(30);
        Assert.Equal("IntroTexture", GUI.drawnTexture.name);
        Assert.True(early < peak && GUI.drawnColor.a < peak);
        Player.Frames(175);
        // Counting the 40 frames given to Play.Load, the intro is still shown after 290 frames and
        // has changed to the main menu 20 frames later.
        Assert.Equal("intro", Scene);
        Player.Frames(20);
        Assert.Equal("main_menu", Scene);
    }

    [Fact]
    public void AnyKeySkipsTheIntroAndTheMainMenuLoadsOnce()
    {
        Play.Load("intro", 10);
        Play.Run("press A", "frames 1");
        Assert.Equal("main_menu", Scene);
        var menus = Play.Find("Menus");
        Play.Run("frames 5");
        // After five more frames the Menus object is still the same one, so the main menu was
        // loaded only once.
        Assert.Same(menus, Play.Find("Menus"));
    }

    [Fact]
    public void AMenuButtonShowsTheOtherMenuAndTheCameraGlidesToItsMount()
    {
        Play.Load("main_menu", 1);
        var main = Play.Find("Menus/MainMenu");
        var options = Play.Find("Menus/OptionsMenu");
        Assert.True(main.activeSelf && !options.activeSelf);
        // The options button is inactive at start, so pressing it through Play.Run returns an
        // error string.
        Assert.StartsWith("error", Play.Run("ui Menus/OptionsMenu/Button"));

        Play.Run("ui Menus/MainMenu/Button", "frames 100");
        Assert.True(!main.activeSelf && options.activeSelf);
        var camera = Play.Find("MenuCamera").transform;
        // After 100 frames the camera is within one unit and one degree of its mount at x 100 and
        // yaw 90.
        Assert.InRange(camera.position.x, 99, 100);
        Assert.InRange(camera.eulerAngles.y, 89, 90);
    }

    [Fact]
    public void TheToggleButtonShowsAndHidesItsElements()
    {
        Play.Load("main_menu", 1);
        var element = Play.Find("Canvas/ToggleElement");
        var arrow = Play.Find<Text>("Canvas/Toggle/Text");
        Assert.False(element.activeSelf);
        Assert.Equal("<", arrow.text);
        Play.Run("ui Canvas/Toggle");
        Assert.True(element.activeSelf);
        Assert.Equal(">", arrow.text);
    }

    [Fact]
    public void TheCheckBoxFlipsAndShowsItsColour()
    {
        Play.Load("main_menu", 1);
        var box = Play.Find<GUIChangeBox>("Canvas/CheckBox");
        var image = box.GetComponent<Image>();
        // Green means checked. The box starts checked, and each press flips both the flag and the
        // colour.
        Assert.Equal(Color.green, image.color);
        Play.Run("ui Canvas/CheckBox");
        Assert.False(box.isChecked);
        Assert.Equal(Color.red, image.color);
        Play.Run("ui Canvas/CheckBox");
        Assert.True(box.isChecked);
        Assert.Equal(Color.green, image.color);
    }

    [Fact]
    public void TheTooltipShowsTheInfoAtThePointerInsideTheRightEdge()
    {
        Play.Load("main_menu", 1);
        var panel = Play.Find("Canvas/ToolTipPanel");
        Assert.False(panel.activeSelf);
        Play.Run("hover Canvas/Info");
        Assert.True(panel.activeSelf);
        Assert.Equal("Fleet settings\nHover for help", panel.GetComponentInChildren<Text>().text);
        // The panel is placed at the pointer height but held 125 pixels inside the 1920-pixel
        // right edge.
        Assert.Equal(new Vector3(1920 - 125, 100, 0), panel.transform.position);
        // Hover with no target clears the pointer and hides the panel.
        Play.Run("hover");
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void EachSceneLoadTranslatesTextsAndHoverTexts()
    {
        Play.Load("main_menu", 1);
        Assert.Equal("Back", Play.Find<Text>("Menus/OptionsMenu/Button/Text").text);
        Assert.Equal("Fleet settings\nHover for help", Play.Find<HoverText>("Canvas/Info").info);
        var untranslated = Play.Find<Text>("Canvas/ToolTipPanel/Text");
        untranslated.text = "kept";
        // Translating again leaves a text without a matching entry as it is.
        Translator.current.TranslateScreen();
        Assert.Equal("kept", untranslated.text);

        SceneManager.LoadScene("map");
        Player.Frames(1);
        Assert.Equal("Back to main menu", Play.Find<Text>("Canvas/PauseMenu/Back/Text").text);
        Assert.Equal("Cruiser", ShipTypes.current.getDefintionFromType("CRUISER").getName());
        Assert.Equal("Paused", Translator.getMiscTranslation("paused"));
    }

    [Fact]
    public void AnUnknownLanguageFallsBackToTheFirstFile()
    {
        Play.Load("main_menu", 1);
        // The unknown language fr-FR falls back to the first file in the list, here the de-DE one,
        // so HUNTER reads Jaeger. A key missing from that file gives null.
        var files = new[] { new TextAsset("[SHIPS]\nHUNTER = Jaeger") { name = "de-DE" }, Translator.current.languages[0] };
        var translator = new GameObject("Other").AddComponent<Translator>();
        translator.languages = files;
        translator.language = "fr-FR";
        Assert.Equal("Jaeger", translator.getTranslation("SHIPS", "HUNTER"));
        Assert.Null(translator.getTranslation("SHIPS", "CRUISER"));
        // lang_ini is cleared before switching to en-US, and HUNTER then reads Hunter from the
        // scene's first language file.
        translator.lang_ini = null;
        translator.language = "en-US";
        Assert.Equal("Hunter", translator.getTranslation("SHIPS", "HUNTER"));
    }

    [Fact]
    public void AutoRotateAndRotatorTurnAtTheirSpeed()
    {
        Play.Load("main_menu", 1);
        var ship = Play.Find("PreviewShip").transform;
        var planet = Play.Find("Planet").transform;
        float shipYaw = ship.eulerAngles.y, planetYaw = planet.eulerAngles.y;
        Player.Frames(50);
        // Adding 360 and taking the remainder handles the wrap past 360. For example, yaw going
        // from 350 to 35 gives (35 − 350 + 360) mod 360 = 45. In 50 frames the ship turns 45
        // degrees and the planet 30.
        Assert.Equal(45, (ship.eulerAngles.y - shipYaw + 360) % 360, 1);
        Assert.Equal(30, (planet.eulerAngles.y - planetYaw + 360) % 360, 1);
    }

    [Fact]
    public void OneSaveGameLivesAcrossSceneLoads()
    {
        Play.Load("main_menu", 1);
        var save = SaveGame.current;
        SceneManager.LoadScene("map");
        Player.Frames(2);
        Assert.Equal("map", Scene);
        Assert.Same(save, SaveGame.current);
        // After the map loads, the same SaveGame instance is current and it is the only one in the
        // scene.
        Assert.Single(Object.FindObjectsOfType<SaveGame>());
    }
}
