/*
 * Runs the story scene: it shows up to two characters in fixed left and right slots, stages
 * background changes, pans the main camera toward a character, and resolves localized character
 * names to objects, icons and scripts. ActivateItem either enables a character, or records a
 * background key and stores the sprite-and-music swap in the static OnChangeDelegate. That swap
 * only takes effect when DoChange is called later. Name lookups upper-case both sides and compare
 * against the static currNameset, which SwapNameset picks from a language code.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RefScript : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance; TextManager calls
    /// SwapNameset through it.
    /// </summary>
    public static RefScript Instance;

    /// <summary>
    /// Renderer on this object whose sprite each staged background change replaces.
    /// </summary>
    SpriteRenderer thisRend;

    /// <summary>
    /// Read by GetCharSmsIcon at indices 0 to 3, so it needs at least four sprites.
    /// </summary>
    public Sprite[] charIcons;

    [Space]
    public GameObject innaChar;
    public GameObject lilyChar;
    public GameObject tommyChar;
    public GameObject bobChar;
    public GameObject teacherChar;

    /// <summary>
    /// Static, so these outlive a scene load. Awake refills them when innaCharScr compares equal to
    /// null, which Unity's equality also reports once the old component is destroyed. Only that one
    /// field is checked, so all five are fetched again together.
    /// </summary>
    static CharacterScript innaCharScr;//cache these up
    static CharacterScript lilyCharScr;
    static CharacterScript tommyCharScr;
    static CharacterScript bobCharScr;
    static CharacterScript teacherCharScr;

    /// <summary>
    /// Slot flags set by PositionCharactersAndEnableIt; only DeactivateAll clears them.
    /// </summary>
    bool isLeftTaken;
    public Transform leftCharPos;

    bool isRightTaken;
    public Transform rightCharPos;

    Transform mainCam;
    /// <summary>
    /// One cached yield instruction reused on every FocusOn iteration instead of allocating a new
    /// one per frame.
    /// </summary>
    WaitForEndOfFrame oneFrame;

    /// <summary>
    /// Incremented once per newly enabled character, including one enabled when both slots are
    /// full; both deactivate methods reset it to zero.
    /// </summary>
    public int activeCharacters;

    /// <summary>
    /// Distance the camera stops short of a slot, toward the center, when focusing; picked from the
    /// screen aspect in Awake.
    /// </summary>
    float camOffset;

    void Awake() {

        Instance = this;
        thisRend = GetComponent<SpriteRenderer>();
        mainCam = Camera.main.transform;
        oneFrame = new WaitForEndOfFrame();

        activeCharacters = 0;

        // Aspect is width over height, so these bands match portrait screens. 3:4 gives 0.75 and
        // offset 2, 10:16 gives 0.625 and offset 1, and 9:16 gives 0.5625 and offset 0. Any aspect
        // outside the three bands leaves camOffset at its default 0; for example, 9:19.5 is about
        // 0.46.
        float aspect = Camera.main.aspect;
        Debug.Log("Aspects" + aspect);
        if (aspect > 0.725f && aspect < 0.775f) {//3:4
            camOffset = 2f;
            Debug.Log("its 3;4");
        } else if (aspect > 0.62f && aspect < 0.63f) {//10:16
            camOffset = 1f;
        } else if (aspect > 0.55f && aspect < 0.57f) {//9:16
            camOffset = 0f;
        }

        //cache characters scripts for performance
        if (innaCharScr == null) {
            innaCharScr = innaChar.GetComponent<CharacterScript>();
            lilyCharScr = lilyChar.GetComponent<CharacterScript>();
            tommyCharScr = tommyChar.GetComponent<CharacterScript>();
            bobCharScr = bobChar.GetComponent<CharacterScript>();
            teacherCharScr = teacherChar.GetComponent<CharacterScript>();
        }
    }

    /// <summary>
    /// Switches three of the cached characters to their alternate clothes; bobCharScr and
    /// teacherCharScr are not called. Relies on Awake having filled the static cache.
    /// </summary>
    public void EquipAltClothes() {
        innaCharScr.EqupAltClothes();
        lilyCharScr.EqupAltClothes();
        tommyCharScr.EqupAltClothes();
    }

    /// <summary>
    /// Restores default clothes on lilyCharScr and tommyCharScr only.
    /// </summary>
    public void ResetAllCharsClothes() {
        lilyCharScr.EquipDefaultClothes();
        tommyCharScr.EquipDefaultClothes();
    }

    /// <summary>
    /// Handles one scene command. A name matching the current name set enables that character in a
    /// free slot, a known background key stages a background change, and anything else is only
    /// logged. The guard compares the upper-cased command with currentActiveBg, so repeating the
    /// current background does nothing, even while its change is still pending.
    /// </summary>
    public void ActivateItem(string s) {
        if (s.ToUpper() == currentActiveBg) return;
        
        // Upper-cased once here so every comparison below is case-insensitive. The lambdas capture
        // s, so the resource path uses this upper-case key: "caffe" loads BGS/CAFFE.
        s = s.ToUpper();

        //characters
        if (s == currNameset.Inna.ToUpper()) {
            // Character names are checked before the background keys, so a name spelled like a key
            // enables the character instead.
            PositionCharactersAndEnableIt(innaChar.transform);
        } else if (s == currNameset.Lily.ToUpper()) {
            PositionCharactersAndEnableIt(lilyChar.transform);
        } else if (s == currNameset.Tommy.ToUpper()) {
            PositionCharactersAndEnableIt(tommyChar.transform);
        } else if (s == currNameset.Bob.ToUpper()) {
            PositionCharactersAndEnableIt(bobChar.transform);
        } else if (s == currNameset.Teacher.ToUpper()) {
            PositionCharactersAndEnableIt(teacherChar.transform);
        }

        //props
        else {
            // Every background case repeats the same steps: call ShowSplashForAd, save progress,
            // record the key, then replace OnChangeDelegate. The sprite and music do not change
            // here; that waits for DoChange.
            switch (s) {
                case "BROOM":
                    MainMenuScript.Instance.ShowSplashForAd();
                    // Saves the current passage's GameObject name under lastPlayedPassage followed
                    // by the chapter id, so chapter id 2 gives the key lastPlayedPassage2.
                    // ChapterScript.currentPassage must be set when a background command arrives.
                    PlayerPrefs.SetString("lastPlayedPassage" 
                                            + ChapterControl.currentChapterID, 
                                            ChapterScript.currentPassage.gameObject.name);
                    // Recorded before the swap happens, so the guard at the top already treats
                    // this key as current.
                    currentActiveBg = "BROOM";
                    // Plain assignment, not +=, so a second background command before DoChange
                    // discards the first pending change.
                    OnChangeDelegate = () => {
                        // Resources.Load returns null when no sprite exists at that path, and the
                        // as-cast then leaves the renderer with no sprite.
                        thisRend.sprite = Resources.Load("BGS/" + s, typeof(Sprite)) as Sprite;
                        AudioManager.Instance.PlayBRoomBGMusic();

                    };
                    break;
                case "CAFFE":
                    MainMenuScript.Instance.ShowSplashForAd();
                    PlayerPrefs.SetString("lastPlayedPassage"
                                            + ChapterControl.currentChapterID, 
                                            ChapterScript.currentPassage.gameObject.name);
                    currentActiveBg = "CAFFE";
                    OnChangeDelegate = () => {
                        thisRend.sprite = Resources.Load("BGS/" + s, typeof(Sprite)) as Sprite;
                        AudioManager.Instance.PlayCaffeeBGMusic();

                    };
                    break;
                case "CLASSROOM":
                    MainMenuScript.Instance.ShowSplashForAd();
                    PlayerPrefs.SetString("lastPlayedPassage"
                                            + ChapterControl.currentChapterID, 
                                            ChapterScript.currentPassage.gameObject.name);
                    currentActiveBg = "CLASSROOM";
                    OnChangeDelegate = () => {
                        thisRend.sprite = Resources.Load("BGS/" + s, typeof(Sprite)) as Sprite;
                        AudioManager.Instance.PlayClassroomBGMusic();

                    };
                    break;
                // CLASSROOM1 and SCHOOL1 are separate keys with their own sprite paths and music
                // calls, not variants of CLASSROOM and SCHOOL.
                case "CLASSROOM1":
                    MainMenuScript.Instance.ShowSplashForAd();
                    PlayerPrefs.SetString("lastPlayedPassage"
                                            + ChapterControl.currentChapterID, 
                                            ChapterScript.currentPassage.gameObject.name);
                    currentActiveBg = "CLASSROOM1";
                    OnChangeDelegate = () => {
                        thisRend.sprite = Resources.Load("BGS/" + s, typeof(Sprite)) as Sprite;
                        AudioManager.Instance.PlayClassroom1BGMusic();

                    };
                    break;
                case "IHOUSE":
                    MainMenuScript.Instance.ShowSplashForAd();
                    PlayerPrefs.SetString("lastPlayedPassage"
                                            + ChapterControl.currentChapterID, 
                                            ChapterScript.currentPassage.gameObject.name);
                    currentActiveBg = "IHOUSE";
                    OnChangeDelegate = () => {
                        thisRend.sprite = Resources.Load("BGS/" + s, typeof(Sprite)) as Sprite;
                        AudioManager.Instance.PlayInnaHouseBGMusic();

                    };
                    break;
                case "IROOM":
                    MainMenuScript.Instance.ShowSplashForAd();
                    PlayerPrefs.SetString("lastPlayedPassage"
                                            + ChapterControl.currentChapterID, 
                                            ChapterScript.currentPassage.gameObject.name);
                    currentActiveBg = "IROOM";
                    OnChangeDelegate = () => {
                        thisRend.sprite = Resources.Load("BGS/" + s, typeof(Sprite)) as Sprite;
                        AudioManager.Instance.PlayIRoomBGMusic();

                    };
                    break;
                case "LROOM":
                    MainMenuScript.Instance.ShowSplashForAd();
                    PlayerPrefs.SetString("lastPlayedPassage"
                                            + ChapterControl.currentChapterID, 
                                            ChapterScript.currentPassage.gameObject.name);
                    currentActiveBg = "LROOM";
                    OnChangeDelegate = () => {
                        thisRend.sprite = Resources.Load("BGS/" + s, typeof(Sprite)) as Sprite;
                        AudioManager.Instance.PlayLRoomBGMusic();

                    };
                    break;
                case "SCHOOL":
                    MainMenuScript.Instance.ShowSplashForAd();
                    PlayerPrefs.SetString("lastPlayedPassage" 
                                            + ChapterControl.currentChapterID, 
                                            ChapterScript.currentPassage.gameObject.name);
                    currentActiveBg = "SCHOOL";
                    OnChangeDelegate = () => {
                        thisRend.sprite = Resources.Load("BGS/" + s, typeof(Sprite)) as Sprite;
                        AudioManager.Instance.PlaySchoolBGMusic();

                    };
                    break;
                case "SCHOOL1":
                    MainMenuScript.Instance.ShowSplashForAd();
                    PlayerPrefs.SetString("lastPlayedPassage" 
                                            + ChapterControl.currentChapterID, 
                                            ChapterScript.currentPassage.gameObject.name);
                    currentActiveBg = "SCHOOL1";
                    OnChangeDelegate = () => {
                        thisRend.sprite = Resources.Load("BGS/" + s, typeof(Sprite)) as Sprite;
                        AudioManager.Instance.PlayCSchool1BGMusic();

                    };
                    break;
                case "SMALL":
                    MainMenuScript.Instance.ShowSplashForAd();
                    PlayerPrefs.SetString("lastPlayedPassage" 
                                            + ChapterControl.currentChapterID, 
                                            ChapterScript.currentPassage.gameObject.name);
                    currentActiveBg = "SMALL";
                    OnChangeDelegate = () => {
                        thisRend.sprite = Resources.Load("BGS/" + s, typeof(Sprite)) as Sprite;
                        AudioManager.Instance.PlaySMallBGMusic();

                    };
                    break;
                case "TBEDROOM":
                    MainMenuScript.Instance.ShowSplashForAd();
                    PlayerPrefs.SetString("lastPlayedPassage" 
                                            + ChapterControl.currentChapterID, 
                                            ChapterScript.currentPassage.gameObject.name);
                    currentActiveBg = "TBEDROOM";
                    OnChangeDelegate = () => {
                        thisRend.sprite = Resources.Load("BGS/" + s, typeof(Sprite)) as Sprite;
                        AudioManager.Instance.PlayTBedroomBGMusic();

                    };
                    break;
                case "WAYSCHOOL":
                    MainMenuScript.Instance.ShowSplashForAd();
                    PlayerPrefs.SetString("lastPlayedPassage" 
                                            + ChapterControl.currentChapterID, 
                                            ChapterScript.currentPassage.gameObject.name);
                    currentActiveBg = "WAYSCHOOL";
                    OnChangeDelegate = () => {
                        thisRend.sprite = Resources.Load("BGS/" + s, typeof(Sprite)) as Sprite;
                        AudioManager.Instance.PlayWayschoolBGMusic();

                    };
                    break;
                case "NIGHT":
                    MainMenuScript.Instance.ShowSplashForAd();
                    PlayerPrefs.SetString("lastPlayedPassage" 
                                            + ChapterControl.currentChapterID, 
                                            ChapterScript.currentPassage.gameObject.name);
                    currentActiveBg = "NIGHT";
                    OnChangeDelegate = () => {
                        thisRend.sprite = Resources.Load("BGS/" + s, typeof(Sprite)) as Sprite;
                        AudioManager.Instance.PlayNightBGMusic();

                    };
                    break;
                case "PARTY":
                    MainMenuScript.Instance.ShowSplashForAd();
                    PlayerPrefs.SetString("lastPlayedPassage" 
                                            + ChapterControl.currentChapterID, 
                                            ChapterScript.currentPassage.gameObject.name);
                    currentActiveBg = "PARTY";
                    OnChangeDelegate = () => {
                        thisRend.sprite = Resources.Load("BGS/" + s, typeof(Sprite)) as Sprite;
                        AudioManager.Instance.PlayPartyBGMusic();

                    };
                    break;
                // Unknown keys change nothing: currentActiveBg and any pending OnChangeDelegate
                // stay as they were.
                default:
                    Debug.Log("INVALID ACTIVEATE    " + s);
                    break;
            }
        }
    }

    /// <summary>
    /// Runs the most recently staged background change. Invoking the delegate before any background
    /// command has set it throws a NullReferenceException. Calling it again repeats the same sprite
    /// load and music call.
    /// </summary>
    public static void DoChange() {
        OnChangeDelegate();
    }

    /// <summary>
    /// Maps a name to an icon slot: indices 0 to 3 cover the first four characters, and the teacher
    /// name or any unmatched key falls back to index 0.
    /// </summary>
    public Sprite GetCharSmsIcon(string key) {
        key = key.ToUpper();

        if (key == currNameset.Inna.ToUpper()) {
            return charIcons[0];
        } else if (key == currNameset.Lily.ToUpper()) {
            return charIcons[1];
        } else if (key == currNameset.Tommy.ToUpper()) {
            return charIcons[2];
        } else if (key == currNameset.Bob.ToUpper()) {
            return charIcons[3];
        }

        return charIcons[0];
    }

    /// <summary>
    /// Full reset: hides all five characters, frees both slots and zeroes the count, so the next
    /// two characters enabled go left, then right.
    /// </summary>
    public void DeactivateAll() {
        innaChar.SetActive(false);
        lilyChar.SetActive(false);
        tommyChar.SetActive(false);
        bobChar.SetActive(false);
        teacherChar.SetActive(false);
        isLeftTaken = false;
        isRightTaken = false;
        activeCharacters = 0;
    }

    /// <summary>
    /// Hides the characters and zeroes the count but keeps both slot flags. If both slots were
    /// taken, characters enabled afterwards keep whatever position and scale they last had.
    /// </summary>
    public void DeactivateCharacters() {
        innaChar.SetActive(false);
        lilyChar.SetActive(false);
        tommyChar.SetActive(false);
        bobChar.SetActive(false);
        teacherChar.SetActive(false);
        activeCharacters = 0;
        Debug.Log("deactivated");
    }

    /// <summary>
    /// The early return on an already active object keeps it from being counted twice or moved. The
    /// first free slot wins: left gets x scale -1, mirroring the sprite, and right gets scale 1.
    /// With both slots taken, the character is still enabled and counted but not repositioned.
    /// </summary>
    void PositionCharactersAndEnableIt(Transform character) {
        if(character.gameObject.activeSelf) {
            return;
        }
        activeCharacters++;
        character.gameObject.SetActive(true);

        float oldScale = character.transform.localScale.x;
        if (!isLeftTaken) {
            isLeftTaken = true;
            character.transform.position = leftCharPos.position;
            character.transform.localScale = new Vector3(-1, 1, 1);
        } else if (!isRightTaken) {
            isRightTaken = true;
            character.transform.position = rightCharPos.position;
            character.transform.localScale = new Vector3(1, 1, 1);
        }

    }

    /// <summary>
    /// Stores the resolved position in targetChar, then starts a pan coroutine toward it.
    /// </summary>
    public void FocusCamera(string charName) {
        targetChar = GetChar(charName);
        StartCoroutine(FocusOn(targetChar));
        return;

    }

    /// <summary>
    /// Picks the stop point by which side the target is on. Below x -1 it stops camOffset to the
    /// right of the left slot; above x 1 it stops camOffset to the left of the right slot, always
    /// with y 0 and z -10. Between -1 and 1, targetPos keeps its previous value. Example: a left
    /// slot at x -3 with camOffset 2 gives target x -1.
    /// </summary>
    IEnumerator FocusOn(Vector3 _position) {
        if (_position.x < -1f) {
            targetPos = new Vector3(leftCharPos.position.x + camOffset, 0, -10);
        } else if (_position.x > 1f) {
            targetPos = new Vector3(rightCharPos.position.x - camOffset, 0, -10);
        }

        // Only x is compared. MoveTowards lands exactly on the target once it is within one step,
        // so the loop ends. At 30 units per second, a 6-unit pan takes about 0.2 seconds.
        while(Math.Abs(mainCam.position.x - targetPos.x) > Mathf.Epsilon) {
            mainCam.transform.position = Vector3.MoveTowards(mainCam.transform.position, targetPos, 30.0f * Time.deltaTime);
            yield return oneFrame;
        }
    }

    /// <summary>
    /// Jumps with no animation to the same x that a left-side focus uses.
    /// </summary>
    public void CenterCamera() {
        mainCam.transform.position = new Vector3(leftCharPos.position.x + camOffset, 0, -10);
    }

    /// <summary>
    /// Writes the match into characterToLookAt. Unknown names and inactive characters both resolve
    /// to the left slot position, so focusing on them uses the left slot's x.
    /// </summary>
    Vector3 GetChar(string character) {
        character = character.ToUpper();
        if (character == currNameset.Inna.ToUpper()) {
            characterToLookAt = innaChar;
        } else if (character == currNameset.Lily.ToUpper()) {
            characterToLookAt = lilyChar;
        } else if (character == currNameset.Tommy.ToUpper()) {
            characterToLookAt = tommyChar;
        } else if (character == currNameset.Bob.ToUpper()) {
            characterToLookAt = bobChar;
        } else if (character == currNameset.Teacher.ToUpper()) {
            characterToLookAt = teacherChar;
        } else {
            characterToLookAt = leftCharPos.gameObject;
        }

        if (characterToLookAt.activeSelf) {
            return characterToLookAt.transform.position;
        }

        return leftCharPos.position;
    }

    /// <summary>
    /// Returns the cached script for a name in the current set, or null when nothing matches, so
    /// callers must handle null.
    /// </summary>
    public CharacterScript GetCharScript(string character) {
        character = character.ToUpper();
        if (character == currNameset.Inna.ToUpper()) {
            return innaCharScr;
        } else if (character == currNameset.Lily.ToUpper()) {
            return lilyCharScr;
        } else if (character == currNameset.Tommy.ToUpper()) {
            return tommyCharScr;
        } else if (character == currNameset.Bob.ToUpper()) {
            return bobCharScr;
        } else if (character == currNameset.Teacher.ToUpper()) {
            return teacherCharScr;
        }
        return null;
    }

    /// <summary>
    /// Scratch state for the camera code: the last resolved character position, the current pan
    /// target and the last matched object.
    /// </summary>
    Vector3 targetChar;
    Vector3 targetPos;
    GameObject characterToLookAt;

    /// <summary>
    /// Static upper-case key of the last staged background, kept across scene loads; ActivateItem
    /// compares against it.
    /// </summary>
    public static string currentActiveBg;
    /// <summary>
    /// Static name set used by every name comparison in this class except ReplaceArabicNames; only
    /// SwapNameset assigns it.
    /// </summary>
    public static NameSet currNameset;

    /// <summary>
    /// Inspector-filled name sets, one per language. defaultNames also serves Arabic, and
    /// arabicNames is only read as replacement text by ReplaceArabicNames.
    /// </summary>
    [Header("Default Names")]
    public NameSet defaultNames;

    [Header("Arabic Names")]
    public NameSet arabicNames;

    [Header("English Names")]
    public NameSet englishNames;

    [Header("French Names")]
    public NameSet frenchNames;

    [Header("Italian Names")]
    public NameSet italianNames;

    [Header("Turkish Names")]
    public NameSet turkishNames;

    [Header("Rusian Names")]
    public NameSet rusianNames;

    [Header("German Names")]
    public NameSet germanNames;

    [Header("Portugese Names")]
    public NameSet portugeseNames;

    [Header("Spanish Names")]
    public NameSet spanishNames;

    /// <summary>
    /// Holds one pending background change at a time; ActivateItem sets it and DoChange invokes it.
    /// </summary>
    public static MyDelegate OnChangeDelegate;
    public delegate void MyDelegate();

    /// <summary>
    /// Selects the name set and settings icon for a language code. isArabic is cleared first so
    /// only local_ar sets it, and an unrecognized code leaves currNameset unchanged. The icon
    /// indices 0 to 8 are fixed per language, so lngIcons must be ordered to match. The null check
    /// lets this run before the main menu exists, such as from TextManager.Init.
    /// </summary>
    public void SwapNameset(string lng) {
        PassagScript.isArabic = false;
        if (lng == "local_en") {
            currNameset = englishNames;
            if (MainMenuScript.Instance != null) {
                MainMenuScript.Instance.settingsMenu.GetComponent<SettingsMenuScript>().SwitchLngIcon(0);
            }
        } else if (lng == "local_it") {
            currNameset = italianNames;
            if (MainMenuScript.Instance != null) {
                MainMenuScript.Instance.settingsMenu.GetComponent<SettingsMenuScript>().SwitchLngIcon(4);
            }
        } else if (lng == "local_fr") {
            currNameset = frenchNames;
            if (MainMenuScript.Instance != null) {
                MainMenuScript.Instance.settingsMenu.GetComponent<SettingsMenuScript>().SwitchLngIcon(2);
            }
        } else if (lng == "local_tr") {
            currNameset = turkishNames;
            if (MainMenuScript.Instance != null) {
                MainMenuScript.Instance.settingsMenu.GetComponent<SettingsMenuScript>().SwitchLngIcon(5);
            }
        } else if (lng == "local_ru") {
            currNameset = rusianNames;
            if (MainMenuScript.Instance != null) {
                MainMenuScript.Instance.settingsMenu.GetComponent<SettingsMenuScript>().SwitchLngIcon(1);
            }
        } else if (lng == "local_de") {
            currNameset = germanNames;
            if (MainMenuScript.Instance != null) {
                MainMenuScript.Instance.settingsMenu.GetComponent<SettingsMenuScript>().SwitchLngIcon(3);
            }
        } else if (lng == "local_pt") {
            currNameset = portugeseNames;
            if (MainMenuScript.Instance != null) {
                MainMenuScript.Instance.settingsMenu.GetComponent<SettingsMenuScript>().SwitchLngIcon(8);
            }
        } else if (lng == "local_es") {
            currNameset = spanishNames;
            if (MainMenuScript.Instance != null) {
                MainMenuScript.Instance.settingsMenu.GetComponent<SettingsMenuScript>().SwitchLngIcon(7);
            }
        } else if (lng == "local_ar") {
            // Arabic keeps defaultNames so commands still match the default names; visible text is
            // converted separately by ReplaceArabicNames.
            PassagScript.isArabic = true;
            currNameset = defaultNames;
            if (MainMenuScript.Instance != null) {
                MainMenuScript.Instance.settingsMenu.GetComponent<SettingsMenuScript>().SwitchLngIcon(6);
            }
        }
    }

    /// <summary>
    /// Swaps default names for their Arabic forms inside text. An empty name replaces all five.
    /// Otherwise, name is upper-cased and checked against fixed English literals, not currNameset,
    /// and an unmatched name returns text unchanged. String.Replace is case-sensitive and matches
    /// substrings, so a default name inside a longer word is replaced too.
    /// </summary>
    public string ReplaceArabicNames(string text, string name = "") {
        name = name.ToUpper();
        if (name == string.Empty) {
            text = text.Replace(defaultNames.Inna, arabicNames.Inna);
            text = text.Replace(defaultNames.Lily, arabicNames.Lily);
            text = text.Replace(defaultNames.Tommy, arabicNames.Tommy);
            text = text.Replace(defaultNames.Bob, arabicNames.Bob);
            text = text.Replace(defaultNames.Teacher, arabicNames.Teacher);
        } else {
            if (name == "INNA") {
                text = text.Replace(defaultNames.Inna, arabicNames.Inna);
            } else if (name == "LILY") {
                text = text.Replace(defaultNames.Lily, arabicNames.Lily);
            } else if (name == "TOMMY") {
                text = text.Replace(defaultNames.Tommy, arabicNames.Tommy);
            } else if (name == "BOB") {
                text = text.Replace(defaultNames.Bob, arabicNames.Bob);
            } else if (name == "TEACHER") {
                text = text.Replace(defaultNames.Teacher, arabicNames.Teacher);
            }
        }
        return text;
    }
}
