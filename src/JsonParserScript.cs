/*
 * Loads chapter story files for a chosen language from the app's persistent data folder and turns
 * each one into a canvas of passage objects. An import call sets the shared chapterName and starts
 * _GetText, which loads the file through the shared www field and hands off to ParseData.
 * ParseData adjusts the text for the language, parses it as JSON and instantiates the chapter
 * root. GetPassages then builds one passage object per JSON passage, reading tags, speaker, mood,
 * text and link targets from each. Finally it initialises every passage, hides them all and marks
 * the one named START as the chapter's first passage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.Text;
using ArabicSupport;

[ExecuteInEditMode]
public class JsonParserScript : MonoBehaviour
{
    /// <summary>
    /// Language code. It names the folder the files are read from, selects the nameset passed to
    /// RefScript as "local_" plus this code, and "ar" switches on Arabic handling.
    /// </summary>
    public string chaptersToImport;
    /// <summary>
    /// Root of the most recently parsed chapter; GetPassages reads its "passages" array.
    /// </summary>
    static JsonData _data;
    /// <summary>
    /// Prefab for the chapter root; ParseData and GetPassages expect it to carry a Canvas and a
    /// ChapterScript.
    /// </summary>
    public GameObject passageParent;
    public GameObject passagePrefab;
    Transform s;
    public float time;
    WWW www;
    string chapterName;
    GameObject parent;
    /// <summary>
    /// Set in ParseData and possibly replaced in ReplaceNames, so it reflects the last chapter
    /// parsed.
    /// </summary>
    public static Font fontToUse;

    public static NameSet languageNames;


    /// <summary>
    /// Static, so it stays as the last parsed chapter left it until ParseData sets it again.
    /// </summary>
    public static bool isArabic = false;

    /// <summary>
    /// Maps ids 0 to 3 onto CHAPTER1 to CHAPTER4 and always names the root "StoryJson". Any other
    /// id starts no load, but the previous root is still destroyed.
    /// </summary>
    public void GetText(int chapID)
    {
        try
        {
            // If no "StoryJson" object exists, Find returns null and the .gameObject access
            // throws; the empty catch lets the new load go ahead anyway.
            Destroy(GameObject.Find("StoryJson").gameObject);
        }
        catch
        {

        }
        if (chapID == 0)
        {
            chapterName = "StoryJson";
            StartCoroutine(_GetText("CHAPTER1.txt"));
        }
        else if (chapID == 1)
        {
            chapterName = "StoryJson";
            StartCoroutine(_GetText("CHAPTER2.txt"));
        }
        else if (chapID == 2)
        {
            chapterName = "StoryJson";
            StartCoroutine(_GetText("CHAPTER3.txt"));
        }
        else if (chapID == 3)
        {
            chapterName = "StoryJson";
            StartCoroutine(_GetText("CHAPTER4.txt"));
        }
    }

    /// <summary>
    /// Starts are staggered one second apart. Each import overwrites the shared chapterName and www
    /// that ParseData reads only after loading ends. An import starting before the previous load
    /// finished would therefore make the earlier parse use the later name and request. Chapters 9
    /// to 11 are only loaded through their own methods.
    /// </summary>
    public void ImportAllAtOnce()
    {
       
        ImportChapter1();
        Invoke("ImportChapter2", 1);
        Invoke("ImportChapter3", 2);
        Invoke("ImportChapter4", 3);
        Invoke("ImportChapter5", 4);
        Invoke("ImportChapter6", 5);
        Invoke("ImportChapter7", 6);
        Invoke("ImportChapter8", 7);
    }
    public void ImportChapter1()
    {
        // Root name is the language code plus the chapter, e.g. "en" gives "enChapter1".
        chapterName = chaptersToImport + "Chapter1";
        StartCoroutine(_GetText("CHAPTER1.txt"));
  
    }
    public void ImportChapter2()
    {
        chapterName = chaptersToImport + "Chapter2";
        StartCoroutine(_GetText("CHAPTER2.txt"));
        
    }
    public void ImportChapter3()
    {
        chapterName = chaptersToImport + "Chapter3";
        StartCoroutine(_GetText("CHAPTER3.txt"));
    }
    public void ImportChapter4()
    {
        chapterName = chaptersToImport + "Chapter4";
        StartCoroutine(_GetText("CHAPTER4.txt"));
    }
    public void ImportChapter5()
    {
        chapterName = chaptersToImport + "Chapter5";
        StartCoroutine(_GetText("CHAPTER5.txt"));
    }
    public void ImportChapter6()
    {
        chapterName = chaptersToImport + "Chapter6";
        StartCoroutine(_GetText("CHAPTER6.txt"));
    }
    public void ImportChapter7()
    {
        chapterName = chaptersToImport + "Chapter7";
        StartCoroutine(_GetText("CHAPTER7.txt"));
    }
    public void ImportChapter8()
    {
        chapterName = chaptersToImport + "Chapter8";
        StartCoroutine(_GetText("CHAPTER8.txt"));
    }
    public void ImportChapter9()
    {
        chapterName = chaptersToImport + "Chapter9";
        StartCoroutine(_GetText("CHAPTER9.txt"));
    }
    public void ImportChapter10()
    {
        chapterName = chaptersToImport + "Chapter10";
        StartCoroutine(_GetText("CHAPTER10.txt"));
    }
    public void ImportChapter11()
    {
        chapterName = chaptersToImport + "Chapter11";
        StartCoroutine(_GetText("CHAPTER11.txt"));
    }
    IEnumerator _GetText(string chapID)
    {
        // Builds a file URL of the form persistentDataPath/lowercased language/file, e.g.
        // .../en/CHAPTER3.txt. The request is stored in the field because ParseData reads its
        // text.
        www = new WWW("file:///" + Application.persistentDataPath + "/" + chaptersToImport.ToLower() + "/" + chapID);
        Debug.Log(www.url);

        yield return www;

        // On a load error only the error is logged; no root or passages are created.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
        }
        else
        {
            Debug.Log(www.text);
            ParseData();
        }
    }

    public void ParseData()
    {
        Debug.Log("loaded from memory");
        // Rebuilds the string from the loaded text's UTF-8 bytes after converting them to UTF-16.
        var aux = Encoding.UTF8.GetBytes(www.text);
        var aux2 = Encoding.Convert(Encoding.UTF8, Encoding.Unicode, aux);
        string desiredString = Encoding.Unicode.GetString(aux2);
        // Runs before ReplaceNames, so name substitution sees IHOUSE rather than the original
        // word.
        desiredString = desiredString.Replace("Innahouse", "IHOUSE");
        FindObjectOfType<RefScript>().SwapNameset("local_" + chaptersToImport);
        // Default font; ReplaceNames may replace it for Turkish, so it has to be set before that
        // call.
        fontToUse = (Font)Resources.Load("estre", typeof(Font));
        isArabic = false;
        if (chaptersToImport == "ar")
        {
            isArabic = true;
        }
        // Arabic text keeps its original names; every other language gets the default character
        // names swapped for its own.
        if (chaptersToImport != "ar")
            desiredString = ReplaceNames(chaptersToImport, desiredString);
        
        _data = JsonMapper.ToObject(desiredString);
        parent = Instantiate(passageParent);
        // The new root's Canvas renders through the main camera.
        parent.GetComponent<Canvas>().worldCamera = Camera.main;
        parent.name = chapterName;
        GetPassages();
    }

    void GetPassages()
    {
        List<PassagScript> allpass = new List<PassagScript>();
        List<bool> SMSAppear = new List<bool>();
        List<bool> callAppear = new List<bool>();
        List<bool> thinking = new List<bool>();
        List<string> notificationList = new List<string>();
        string notification=string.Empty;
        // Throws if the JSON lacks a "passages" entry. The for loop then reads each element's
        // "name", "tags", "text" and "links".
        JsonData data = _data["passages"];
        for (int i = 0; i < data.Count; i++)
        {
            GameObject passageobj = Instantiate(passagePrefab);
            PassagScript passData = passageobj.GetComponent<PassagScript>();
            string passageName = data[i]["name"].ToString();
            passageobj.name = passData.name = passageName;
            passageobj.transform.SetParent(parent.transform);
            // Resets the RectTransform after parenting, so the passage fills its parent with no
            // offset.
            passageobj.GetComponent<RectTransform>().localScale = Vector3.one;
            passageobj.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            passageobj.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            passageobj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            bool isSMS = false, isCall = false, isThinking = false;
            notification = string.Empty;
            // Tags are matched case-insensitively. When several notification tags appear, the last
            // one read wins. If anything in here throws, the passage keeps only the flags set
            // before the failure.
            try
            {
                JsonData tagsjson = data[i]["tags"];
                for (int j = 0; j < tagsjson.Count; j++)
                {
                    if (tagsjson[j].ToString().ToUpper() == "SMS") isSMS = true;
                    if (tagsjson[j].ToString().ToUpper() == "CALL") isCall = true;
                    if (tagsjson[j].ToString().ToUpper() == "CHANGEROOM") passData.isChangeRoom = true;
                    if (tagsjson[j].ToString().ToUpper() == "DEFAULTCLOTHES") passData.isChangeCharsDefaultClothes = -1;
                    if (tagsjson[j].ToString().ToUpper() == "CHANGECHARSCLOTHESBALL") passData.isChangeCharsDefaultClothes = 1;
                    if (tagsjson[j].ToString().ToUpper() == "INCOMING") notification = "INCOMING";
                    if (tagsjson[j].ToString().ToUpper() == "OUTGOING") notification = "OUTGOING";
                    if (tagsjson[j].ToString().ToUpper() == "THINKING") isThinking = true;
                    if (tagsjson[j].ToString().ToUpper() == "SCHOOLRINGING") notification = "SCHOOLRINGING";
                    if (tagsjson[j].ToString().ToUpper() == "KNOCKING") notification = "KNOCKING";

                    // CHANGE treats the first line of the passage text as a dash-separated list of
                    // items. For example, "lamp - door" gives LAMP and DOOR. A text with no
                    // newline makes Remove(-1) throw; the catch then ends tag reading for this
                    // passage.
                    if (tagsjson[j].ToString().ToUpper() == "CHANGE")
                    {
                        string currentPassage = data[i]["text"].ToString();
                        int changeEnd = currentPassage.IndexOf("\n");
                        currentPassage = currentPassage.Remove(changeEnd);
                        currentPassage = currentPassage.Trim();
                        passData.itemsToActivate = currentPassage.Split(new char[] { '-' }, System.StringSplitOptions.RemoveEmptyEntries);  // activeaza toate obiectele necesare
                        for (int k = 0; k < passData.itemsToActivate.Length; k++)
                            passData.itemsToActivate[k] = passData.itemsToActivate[k].Trim().ToUpper();
                        passData.isChangeScene = true;
                    }
                }
            }
            catch
            {
            }
            // These lists are filled even when tag reading fails, so index i in them always
            // matches allpass[i].
            SMSAppear.Add(isSMS);
            callAppear.Add(isCall);
            thinking.Add(isThinking);
            notificationList.Add(notification);
            try
            {
                string currentPassage = data[i]["text"].ToString();
                // Cuts the trailing link block, which starts at a blank line or a single newline
                // before "[[". A match at index 0 is not cut, and neither pattern found leaves the
                // text whole and only logs the passage name.
                int linksStart = currentPassage.IndexOf("\n\n[[");
                if (linksStart > 0)
                    currentPassage = currentPassage.Remove(linksStart);   // despart strigul de la text cu restul
                else
                {
                    linksStart = currentPassage.IndexOf("\n[[");
                    if (linksStart > 0)
                        currentPassage = currentPassage.Remove(linksStart);   // despart strigul de la text cu restul
                    else
                        Debug.Log(passageobj.name);
                }
                currentPassage = currentPassage.Trim();
                // Text before the first ":" becomes the speaker, but only if at least one
                // character precedes it.
                int charEnd = currentPassage.IndexOf(":");
                if (charEnd > 0)
                {
                    if (isArabic)
                    {
                        passData.charName = ArabicFixer.Fix(currentPassage.Substring(0, charEnd).Trim(), true);
                    }
                        
                    else
                    {
                        passData.charName = currentPassage.Substring(0, charEnd).Trim();
                    }
                        

                    currentPassage = currentPassage.Remove(0, charEnd + 1).Trim(); //scot pana la ":"
                }

                // Worked example: "Lily: (happy) Hi!\n\n[[Go]]". The link block starts at 17, and
                // the speaker is "Lily". That leaves "(happy) Hi!", with "(" at 0 and ")" at 6, so
                // the mood is HAPPY and the text is "Hi!".
                int emotionStart = currentPassage.IndexOf("(");
                int emotionEnd = currentPassage.IndexOf(")", emotionStart + 1);
                // Mood is only read when a link block was found. Otherwise the text is kept whole
                // and no emotion is assigned. A "(" without a ")" after it is no mood.
                if (linksStart > 0)
                {
                    if (emotionStart < 0 || emotionEnd < 0)
                    {
                        passData.emotion = "NORMAL";
                        if (isArabic)
                        {
                            passData.text = ArabicFixer.Fix(currentPassage, true);
                        }
                        else
                        {
                            passData.text = currentPassage;
                        }
                    }
                    else
                    {
                        // The mood is the bracket contents trimmed and uppercased. The chains
                        // below fold synonyms into ANGRY, HAPPY, SAD or THINKING. Any other word
                        // is kept as it is, and the bracketed part is removed from the displayed
                        // text.
                        string currentEmotion = currentPassage.Substring(emotionStart + 1, emotionEnd - emotionStart - 1).Trim().ToUpper();
                        if (currentEmotion == "ANGRY" || currentEmotion== "SCARED")
                        {
                            currentEmotion = "ANGRY";
                        }
                        else if (currentEmotion == "HAPPY" || currentEmotion == "EXCITED")
                        {
                            currentEmotion = "HAPPY";
                        }
                        else if (currentEmotion == "SAD" || currentEmotion == "CONFUSED" || currentEmotion == "SHY")
                        {
                            currentEmotion = "SAD";
                        }
                        else if (currentEmotion == "ABSENT-MINDED" || currentEmotion == "ABSENT-MINDED1" || currentEmotion == "SAD1" || currentEmotion == "HAPPY1" || 
                            currentEmotion == "CONFUSED1" || currentEmotion == "ANGRY2" || currentEmotion == "SHY1" || currentEmotion == "SLEEPY" || currentEmotion == "SCARED1" || currentEmotion == "ANGRY1")
                        {
                            currentEmotion = "THINKING";
                        }

                        passData.emotion = currentEmotion.ToUpper();
                        if (isArabic)
                        {
                            passData.text = ArabicFixer.Fix(currentPassage.Remove(emotionStart, emotionEnd - emotionStart + 1).Trim(), true);
                        }
                        else
                        {
                            passData.text = currentPassage.Remove(emotionStart, emotionEnd - emotionStart + 1).Trim();
                        }
                    }
                }
                else
                {
                    // This branch calls ArabicFixer.Fix with one argument, while the other
                    // branches pass true as a second.
                    if (isArabic)
                    {
                        passData.text = ArabicFixer.Fix(currentPassage.Trim());
                    }
                    else
                    {
                        passData.text = currentPassage.Trim();
                    }
                }
                    

                // Each link keeps the part after the first "|" when one appears past index 0. For
                // example, "Say hi|Greet" has "|" at 6, so Substring(7, 5) gives "Greet". With no
                // links, passData.links is left as the prefab had it.
                JsonData links = data[i]["links"];
                if (links.Count > 0)
                {
                    passData.links = new string[links.Count];
                    for (int j = 0; j < links.Count; j++)
                    {
                        currentPassage = links[j]["name"].ToString();
                        linksStart = currentPassage.IndexOf("|");
                        if (linksStart > 0)
                            passData.links[j] = currentPassage.Substring(linksStart + 1, currentPassage.Length - 1 - linksStart);
                        else
                            passData.links[j] = currentPassage;
                    }
                }
            }
            catch
            {
            }
            // Added even when text parsing threw, so a passage with bad text still exists, with
            // whatever fields were set before the failure.
            allpass.Add(passData);
        }
        Debug.Log("doneParsing " + allpass.Count);

        for (int i = 0; i < allpass.Count; i++)
        {
            // Passes each passage the flags collected for it, matched by index.
            allpass[i].Init(SMSAppear[i], callAppear[i], notificationList[i], thinking[i]);
        }
        for (int i = 0; i < allpass.Count; i++)
        {
            // Every passage starts hidden. The one named START, in any case, becomes the chapter's
            // entry point; if several match, the last one wins.
            allpass[i].gameObject.SetActive(false);
            if (allpass[i].gameObject.name.ToUpper() == "START")
                parent.GetComponent<ChapterScript>().firstPassage = allpass[i].gameObject;
        }

    }

    /// <summary>
    /// Picks the nameset for the language and replaces each of the five default names throughout
    /// the text. Turkish also switches fontToUse to roboto-regular. The chosen set stays in the
    /// static languageNames after the call.
    /// </summary>
    string ReplaceNames(string lng, string text)
    {
        RefScript refScript = FindObjectOfType<RefScript>();
        languageNames = new NameSet();
        switch (lng)
        {
            case "en":
                languageNames = refScript.englishNames;
                break;
            case "it":
                languageNames = refScript.italianNames;
                break;
            case "fr":
                languageNames = refScript.frenchNames;
                break;
            case "tr":
                languageNames = refScript.turkishNames;
                fontToUse = (Font)Resources.Load("roboto-regular", typeof(Font));
                break;
            case "ru":
                languageNames = refScript.rusianNames;
                break;
            case "de":
                languageNames = refScript.germanNames;
                break;
            case "pt":
                languageNames = refScript.portugeseNames;
                break;
            case "es":
                languageNames = refScript.spanishNames;
                break;
        }
        // Replacements run in this order, so text produced by an earlier replacement is searched
        // again by the later ones.
        text = text.Replace(refScript.defaultNames.Inna, languageNames.Inna);
        text = text.Replace(refScript.defaultNames.Lily, languageNames.Lily);
        text = text.Replace(refScript.defaultNames.Tommy, languageNames.Tommy);
        text = text.Replace(refScript.defaultNames.Bob, languageNames.Bob);
        text = text.Replace(refScript.defaultNames.Teacher, languageNames.Teacher);

        return text;

    }

    public void FixNames()
    {
        RefScript refScript = FindObjectOfType<RefScript>();
    }

    /// <summary>
    /// Lowercases every uppercase letter that is not at the start and not right after a space,
    /// working in place on the caller's string. For example, "HeLLo World" becomes "Hello World":
    /// the first H is skipped, both L's follow letters, and W follows a space.
    /// </summary>
    public void FixCaps(ref string text)
    {
        for (int i = 1; i < text.Length; i++)
        {
            if (char.IsUpper(text[i]))
            {
                Debug.Log("itsUpper " + text[i]);
                if (text[i - 1] != ' ')
                {
                    // Each change rebuilds the string, so the next check of text[i - 1] sees the
                    // letter already lowered.
                    StringBuilder sb = new StringBuilder(text);
                    sb[i] = char.ToLower(text[i]);
                    text = sb.ToString();
                    Debug.Log("itsFixed " + text[i]);
                }
            }
        }
    }
}
