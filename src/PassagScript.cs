/*
 * Runs one node of a branching chapter story. A passage shows a speaker name and text, then leads
 * to one of the sibling passages it links to by name. Init wires the links and trims the option
 * buttons. OnEnable runs each time the passage is shown: it records itself as the current passage,
 * applies clothing and camera changes, and then types out dialogue, shows options or moves on
 * after a scene change. Update turns taps into finishing the typing, revealing options or
 * advancing, and the SelectOption methods charge gems for priced options before activating the
 * chosen link. Moving on works only by toggling GameObjects active, so each passage's OnEnable and
 * OnDisable fire its start and stop events, such as ringing sounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PassagScript : MonoBehaviour
{
    /// <summary>
    /// Shared by all passages and reset in OnEnable; taps at or above this height are ignored by
    /// Update.
    /// </summary>
    public static float topLimit;
    public bool isChangeScene;
    public bool isChangeRoom;
    /// <summary>
    /// -1 resets everyone to default clothes, any positive value equips alternate clothes, and 0
    /// leaves clothes unchanged.
    /// </summary>
    public int isChangeCharsDefaultClothes;
    public string[] itemsToActivate;

    public Text contentDisplay;
    public Text charNameDisplay;
    public GameObject optionsHolder;
    /// <summary>
    /// Option i shows links[i] and is chosen by SelectOption i. A priced option's parent has a
    /// second child whose first child is a Text holding the gem price.
    /// </summary>
    public Text[] options;

    public string charName;
    public string text;
    public GameObject[] linkRefs;
    public string[] links;
    public string emotion;
    [HideInInspector]
    CharacterScript myChar;

    public UnityEvent OnStartEvent;

    public UnityEvent OnDisableEvent;

    /// <summary>
    /// True while text is being typed; a tap clears it, which also ends the typing coroutine's loop
    /// on its next step.
    /// </summary>
    bool animateText;
    /// <summary>
    /// Only the dialogue branch of OnEnable sets this to true; Update clears it once options are
    /// revealed.
    /// </summary>
    bool checkForInput;
    public static bool isArabic;
    /// <summary>
    /// While any of these static panels is active, Update ignores taps.
    /// </summary>
    public static GameObject shopPanel;
    public static GameObject videoFinished;
    public static GameObject videoNotFinished;
    public static GameObject askTowatchVideo;
    public static GameObject dropDownMenu;

    string taggedWord;
    public static WaitForEndOfFrame oneFrame;

    #region phone and sns init and checks

    /// <summary>
    /// linkRefs is filled only here, and ActivateItems and the SelectOption methods index into it.
    /// </summary>
    public void Init(bool hasSms, bool hasCall, string callTag, bool isThinking) {
        //links point at the sibling passages they name
        linkRefs = new GameObject[links.Length];
        for (int i = 0; i < links.Length; i++) {
            // Transform.Find returns null for an unknown name, so reading gameObject then throws.
            linkRefs[i] = transform.parent.Find(links[i]).gameObject;
        }

        //one link or none is a dialogue, more are options
        if (links.Length < 2) {
            Destroy(optionsHolder);
        }
        else {
            // Example: with two links and three options, options 0 and 1 get the link names and
            // option 2's button is destroyed.
            for (int i = 0; i < options.Length; i++) {
                if (i < links.Length) {
                    options[i].text = links[i];
                }
                else {
                    Destroy(options[i].transform.parent.gameObject);
                }
            }
        }

        charNameDisplay.text = charName;
        contentDisplay.text = string.Empty;

        //phone and door sounds ring while the passage shows
        if (callTag == "INCOMING") { OnStartEvent.AddListener(IncomingCall); }
        else if (callTag == "OUTGOING") { OnStartEvent.AddListener(OutgoingCall); }
        else if (callTag == "SCHOOLRINGING") { OnStartEvent.AddListener(SchoolRing); }
        else if (callTag == "KNOCKING") { OnStartEvent.AddListener(Knocking); }
        // Any non-empty tag, even an unrecognised one, registers StopRinging for when the passage
        // is disabled.
        if (callTag != string.Empty) {
            OnDisableEvent.AddListener(StopRinging);
        }

        if (isThinking) {
            emotion = "THINKING";
        }
    }

    #endregion

    public void OnEnable()
    {
        if (OnStartEvent != null) { OnStartEvent.Invoke(); }

        // Records the passage now showing in a static that other scripts can read.
        ChapterScript.currentPassage = this;

        //check if reset to default
        if (isChangeCharsDefaultClothes == -1)
        {
            GameControl.Instance.EquipDefaultClothes();
            RefScript.Instance.ResetAllCharsClothes();
        }
        else if (isChangeCharsDefaultClothes > 0)
        {
            RefScript.Instance.EquipAltClothes();
        }

        //check for narration  
        if (charName != "Narrator") {
            myChar = RefScript.Instance.GetCharScript(charName);
            StopTalking();
        }

        //check for arabic text reversal
        if (isArabic) {
            text = RefScript.Instance.ReplaceArabicNames(text, string.Empty);
        }

        //center camera
        if (isChangeScene || isChangeRoom)
        {
            RefScript.Instance.CenterCamera();
            // A scene change jumps straight to the first link unless an ad is showing. A room
            // change instead hands this passage to GameControl to resume later.
            if (isChangeScene) {
                ActivateItems();
            }
            else
            {
                //activate room change animation and move root to after scene went black
                GameControl.Instance.ShowChangeRoom();
                GameControl.Instance.nodeToContinueFromAfterChange = this;
            }
            
        }
        //dialogue has no options
        else if (optionsHolder == null) {
            animateText = true;
            checkForInput = true;
            // Typing starts from an empty line, so a passage shown again doesn't add to its old text.
            contentDisplay.text = string.Empty;
            //need to check different animation for arabic letters
            if (isArabic) {
                StartCoroutine(AnimateTextArabic());
            }
            else {
                StartCoroutine(AnimateText());
            }
            RefScript.Instance.FocusCamera(charName);
        }
        else { //options
            animateText = false;
            RefScript.Instance.ActivateItem(charName);
            RefScript.Instance.FocusCamera(charName);

            //display all the text
            if (contentDisplay != null) {
                contentDisplay.text = text;
            }

            //check which option we havent paid for
            if (options[0] != null && options[0].transform.parent.childCount > 1) {
                if (PlayerPrefs.HasKey(options[0].text)) { //already paid
                    Destroy(options[0].transform.parent.GetChild(1).gameObject);
                }
            }
            if (options[1] != null && options[1].transform.parent.childCount > 1) {
                if (PlayerPrefs.HasKey(options[1].text)) { //already paid
                    Destroy(options[1].transform.parent.GetChild(1).gameObject);
                }
            }
            if (options[2] != null && options[2].transform.parent.childCount > 1) {
                if (PlayerPrefs.HasKey(options[2].text)) { //already paid
                    Destroy(options[2].transform.parent.GetChild(1).gameObject);
                }
            }
            optionsHolder.SetActive(true);
        }

        //check if to display name
        if (isArabic && charNameDisplay != null) {
            // The name is passed through the Arabic name replacement before it is displayed.
            charName = RefScript.Instance.ReplaceArabicNames(charName, charName);
            charNameDisplay.text = charName;
        }

        //set top limit for tap detection
        topLimit = Screen.height * 0.8f;
        MainMenuScript.Instance.CheckForVideoAndActivateButton();
    }

    #region commands

    public void ActivateItems() {
        RefScript.Instance.DeactivateAll();

        for (int c = 0; c < itemsToActivate.Length; c++) {
            RefScript.Instance.ActivateItem(itemsToActivate[c]);
        }
        if (!MainMenuScript.showingAd)
        {
            linkRefs[0].SetActive(true);
            gameObject.SetActive(false);
        }

    }

    #endregion


    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {   //ignore if clicking in save nav area
            if (Input.mousePosition.y < topLimit
                && videoFinished.activeSelf == false && videoNotFinished.activeSelf == false
                && shopPanel.activeSelf == false && askTowatchVideo.activeSelf == false
                && dropDownMenu.activeSelf == false
                && checkForInput == true) {
                // The first tap during typing shows the whole text at once.
                if (animateText == true) {
                    animateText = false;
                    contentDisplay.text = text;
                    AudioManager.Instance.PlayTextClickSound();
                }
                else
                {
                    // The next tap reveals the options and stops further tap handling, or it
                    // advances a dialogue passage through its only link.
                    if (optionsHolder != null) {
                        checkForInput = false;
                        optionsHolder.SetActive(true);
                        
                    }
                    else {
                        //next no options
                        SelectOption0();
                    }
                }
            }
        }

    }

    /// <summary>
    /// Appends one character per frame wait. For example, "Hi" shows "H" and then "Hi", unless a
    /// tap ends the loop early.
    /// </summary>
    private IEnumerator AnimateText()
    {
        if (myChar != null) { myChar.StartTalking(emotion); }

        int charC = text.Length;
        int ctrl = 0;
        while (ctrl < charC && animateText == true) {
            contentDisplay.text = contentDisplay.text + text[ctrl];
            ctrl++;
            yield return oneFrame;
        }
        animateText = false;
        StopTalking();
    }
    /// <summary>
    /// Builds the line from the last character backwards by inserting each one at the front. For
    /// example, "abc" shows "c", then "bc", then "abc". ctrl stays 0, so the loop runs until charC
    /// drops below 0.
    /// </summary>
    private IEnumerator AnimateTextArabic()
    {
        if (myChar != null) { myChar.StartTalking(emotion); }

        int charC = text.Length - 1;
        int ctrl = 0;
        while (ctrl <= charC && animateText == true) {
            contentDisplay.text = contentDisplay.text.Insert(0, text[charC].ToString());
            charC--;
            yield return oneFrame;
        }
        animateText = false;
        StopTalking();

        yield return oneFrame;
    }
       
    private void StopTalking() {
        if (myChar != null) { myChar.StopTalking(emotion); }
    }

    #region option selected

    /// <summary>
    /// Update calls this to advance a dialogue passage. It does nothing while an ad is showing.
    /// </summary>
    public void SelectOption0() {
        if (MainMenuScript.showingAd)
        {
            return;
        }
        //check for gems
        if (options[0] != null && options[0].transform.parent.childCount > 1) {
            // Example: a price tag of 5 with 12 gems passes, so the option is marked bought under
            // its text and the price is passed to RefreshGemDisplay. With 3 gems the shop opens
            // and the passage stays.
            if (int.Parse(options[0].transform.parent.GetChild(1).GetChild(0).GetComponent<Text>().text) <= MainMenuScript.totalGems) {
                PlayerPrefs.SetInt(options[0].text, 1); //used for person
                MainMenuScript.Instance.RefreshGemDisplay(int.Parse(options[0].transform.parent.GetChild(1).GetChild(0).GetComponent<Text>().text));
            }
            else {
                MainMenuScript.Instance.ShowShopPanel();
                return;
            }
        }
        //continue only if its not chapter end

        if (gameObject.name.ToUpper() != "CHAPTEREND" && gameObject.name.ToUpper() != "CHAPTEREND1") {
                AudioManager.Instance.PlayTextClickSound();
                linkRefs[0].SetActive(true);
                gameObject.SetActive(false);
            }
            else {

                // Example: finishing chapter 3 sets "chapterUnlocked4".
                int chapterToUnlock = ChapterControl.currentChapterID + 1;
                // GetInt returns 0 for a missing key, so the chapter-done menu appears only the
                // first time a chapter is unlocked.
                if (PlayerPrefs.GetInt("chapterUnlocked" + chapterToUnlock) == 0) { MainMenuScript.Instance.ShowChapterDoneMenu(); }
                PlayerPrefs.SetInt("chapterUnlocked" + chapterToUnlock, 1);
                // Makes replaying the finished chapter start again from its "Start" passage.
                PlayerPrefs.SetString("lastPlayedPassage" + ChapterControl.currentChapterID, "Start");
                MainMenuScript.Instance.SetChapterUnlockTime(chapterToUnlock);
                PlayerPrefs.Save();
                MainMenuScript.Instance.GoHome();
                RefScript.Instance.DeactivateAll();
                MainMenuScript.Instance.FlipPage();
            }
        }

    /// <summary>
    /// Uses the same gem check as option 0, then moves to the second link.
    /// </summary>
    public void SelectOption1() {
        //check for gems
        if (options[1].transform.parent.childCount > 1) {
            if (int.Parse(options[1].transform.parent.GetChild(1).GetChild(0).GetComponent<Text>().text) <= MainMenuScript.totalGems) {
                PlayerPrefs.SetInt(options[1].text, 1); //used for person
                MainMenuScript.Instance.RefreshGemDisplay(int.Parse(options[1].transform.parent.GetChild(1).GetChild(0).GetComponent<Text>().text));
            }
            else {
                MainMenuScript.Instance.ShowShopPanel();
                return;
            }
        }

        linkRefs[1].SetActive(true);
        gameObject.SetActive(false);

        AudioManager.Instance.PlayClickSound();
    }

    public void SelectOption2() {
        //check for gems
        if (options[2].transform.parent.childCount > 1) {
            if (int.Parse(options[2].transform.parent.GetChild(1).GetChild(0).GetComponent<Text>().text) <= MainMenuScript.totalGems) {
                PlayerPrefs.SetInt(options[2].text, 1); //used for person
                MainMenuScript.Instance.RefreshGemDisplay(int.Parse(options[2].transform.parent.GetChild(1).GetChild(0).GetComponent<Text>().text));
            }
            else {
                MainMenuScript.Instance.ShowShopPanel();
                return;
            }
        }

        AudioManager.Instance.PlayClickSound();

        linkRefs[2].SetActive(true);
        gameObject.SetActive(false);

    }
    #endregion
    /// <summary>
    /// Fires the stop events, such as StopRinging, that Init registered for call tags.
    /// </summary>
    private void OnDisable()
    {
        if (OnDisableEvent != null) { OnDisableEvent.Invoke(); }
    }

    #region audio
    public void IncomingCall()
    {
        AudioManager.Instance.PlayRingingSound();
    }
    public void OutgoingCall()
    {
        AudioManager.Instance.PlayOutgoingSound();
    }
    public void SchoolRing()
    {
        AudioManager.Instance.PlaySchoolRingSound();
    }
    public void Knocking()
    {
        AudioManager.Instance.PlayKnockingSound();
    }
    public void StopRinging()
    {
        AudioManager.Instance.StopRinging();
    }
    #endregion
}
