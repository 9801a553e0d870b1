/*
 * Loads a translation table from a text resource under Languages/ in a msgid/msgstr line format,
 * keeps it in a static Hashtable, and serves lookups that fall back to the key. Init runs with the
 * code stored in PlayerPrefs under UsedLanguage, and SetLanguage runs from the menu. A successful
 * load stores the code, saves prefs and calls RefScript.Instance.SwapNameset, so RefScript's Awake
 * must have run first. setLng tells tx_LOC whether a table is loaded.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;



public class TextManager : MonoBehaviour {
    /// <summary>
    /// Static key-to-text table shared by all lookups; null until the first successful load, then
    /// cleared and refilled on each load.
    /// </summary>
    static Hashtable textTable;

    /// <summary>
    /// True after a successful load; tx_LOC translates only while it is set.
    /// </summary>
    public static bool setLng = false;
    /// <summary>
    /// A stored code that fails to load falls back to local_en for prefs and names, but no English
    /// table is loaded, so texts stay as keys. With no stored code, it saves local_en and selects
    /// its names without loading any file, leaving setLng unchanged.
    /// </summary>
    public static void Init() {
        string lg = PlayerPrefs.GetString("UsedLanguage");
        if(!string.IsNullOrEmpty(lg)) {
            
            if(!LoadLanguage(lg)) {
                setLng = false;
                lg = "local_en";
                PlayerPrefs.SetString("UsedLanguage", lg);
                RefScript.Instance.SwapNameset(lg);
            } else {
                setLng = true;
            }
        } else {
            lg = "local_en";
            PlayerPrefs.SetString("UsedLanguage", lg);
            RefScript.Instance.SwapNameset(lg);
        }


    }

    public void SetLanguage(string lang) {
        // Turning the settings menu off and back to its earlier state re-runs OnEnable on its
        // tx_LOC children, so visible labels pick up the new table. The Animator is then jumped to
        // the end of its Empty state.
        bool active = MainMenuScript.Instance.settingsMenu.activeSelf;
        MainMenuScript.Instance.settingsMenu.SetActive(false);

        if (!LoadLanguage(lang)) {
            setLng = false;
            string lg = "local_en";
            PlayerPrefs.SetString("UsedLanguage", lg);
            RefScript.Instance.SwapNameset(lg);
        } else {
            setLng = true;
        }
        MainMenuScript.Instance.settingsMenu.SetActive(active);
        MainMenuScript.Instance.settingsMenu.GetComponent<Animator>().Play("Empty", 0, 1.0f);
    }

    /// <summary>
    /// Returns false without touching the table when the resource is missing; a null code also
    /// drops the table.
    /// </summary>
    public static bool LoadLanguage(string filename) {
        if (filename == null) {
            Debug.Log("chck1");
            textTable = null;
            return false;
        }

        //Load file
        string filepath = "Languages/" + filename + "".Trim();
        TextAsset langFile = (TextAsset)Resources.Load(filepath, typeof(TextAsset));

        if (langFile == null) {
            //Not found.
            Debug.Log("chck2");
            return false;
        }

        if (textTable == null) {
            Debug.Log("chck3");
            textTable = new Hashtable();
        }
        textTable.Clear();

        //Fill language data
        StringReader fileReader = new StringReader(langFile.text);
        string lineReader = null;
        string currentKey = null;
        string lastKey = null;
        string currentValue = null;
        while ((lineReader = fileReader.ReadLine()) != null) {
            if (lineReader.StartsWith("msgid \"")) {
                // Strips the 7-character prefix (msgid, a space and a quote) plus the closing
                // quote: msgid "A" has length 9, giving Substring(7, 1) = A. The msgstr branch
                // strips 8 and 9 characters the same way.
                currentKey = lineReader.Substring(7, lineReader.Length - 8);
                lastKey = currentKey;
            } else if (lineReader.StartsWith("msgstr \"")) {
                currentValue = lineReader.Substring(8, lineReader.Length - 9);
            } else if (currentKey != null && currentValue != null) {
                // A text line right after msgstr goes on the value's next line; a blank line ends
                // the entry.
                if (lineReader.Trim().Length > 0) {
                    currentValue = currentValue.Length > 0 ? currentValue + "\n" + lineReader : lineReader;
                } else {
                    // Hashtable.Add throws on a key already present, so each msgid must be unique
                    // within a file.
                    textTable.Add(currentKey, currentValue);
                    currentValue = null;
                    currentKey = null;
                }
            } else {
                // Lines reached with no open key and value, such as text after a blank line, are
                // appended to the last msgid's stored value, replacing its table entry.
                if (currentValue == null) {
                    currentValue = lineReader;
                    textTable.Remove(lastKey);
                    textTable.Add(lastKey, currentValue);
                } else {
                    currentValue = currentValue + "\n" + lineReader;
                    textTable.Remove(lastKey);
                    textTable.Add(lastKey, currentValue);
                }
            }
        }
        // The last entry of a file without a trailing blank line.
        if (currentKey != null && currentValue != null) {
            textTable.Add(currentKey, currentValue);
        }
        fileReader.Close();

        // Success persists the code and applies its name set, which needs RefScript.Instance.
        PlayerPrefs.SetString("UsedLanguage", filename);
        RefScript.Instance.SwapNameset(filename);
        PlayerPrefs.Save();
        return true;
    }

    /// <summary>
    /// Falls back to the key itself when no table is loaded, the key is missing or its text is
    /// empty; GetText("Play") then returns Play.
    /// </summary>
    public static string GetText(string key) {
        if (key != null && textTable != null) {
            if (textTable.ContainsKey(key)) {
                string text = (string)textTable[key];
                if (text.Length > 0) {
                    key = text;
                }
            }
        }
        return key;
    }
}
