// Replacement for the third-party INI parser script that Translator uses; hands on to the
// ini-parser-netstandard package.
using IniParser.Model;
using IniParser.Parser;
using UnityEngine;

public class INIParser
{
    IniData data;

    public void Open(TextAsset asset)
    {
        data = new IniDataParser().Parse(asset.text);
    }

    /// <summary>The value, or defaultValue when the section or key is missing.</summary>
    public string ReadValue(string section, string key, string defaultValue)
    {
        if (!data.Sections.ContainsSection(section) || !data[section].ContainsKey(key)) return defaultValue;
        return data[section][key];
    }
}
