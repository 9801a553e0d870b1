/*
 * Runs the character customization room, where hair, lips, eyes and outfit are each chosen as an
 * index into an array. Choices show on a preview character first and reach the main character only
 * when committed. Start loads the last saved indices from PlayerPrefs, draws both characters and
 * closes the room. The Change methods edit only the preview and the pending indices. ContinueStory
 * saves and applies those indices and then resumes the waiting story node; EquipDefaultClothes
 * throws the pending choices away by reloading the saved ones.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct SetSprites
{	
    /// <summary>
    /// One outfit: the three sprites that SetRenderers.SetNewClothes copies onto the body and arm
    /// renderers.
    /// </summary>
    public Sprite bodySprite, armLSprite, armRSprite;
}

public class GameControl : MonoBehaviour
{
	public static GameControl Instance;
    public SetSprites[] outfits;
    public EyesSprites[] eyes;

    [Header ("Preview Char")]
    public CharacterScript previewChar;
    public SpriteRenderer previewEyeLRend, previewEyeRRend;
    public GameObject[] previewHairs, previewLips;


    [Header ("Main Char")]
    public CharacterScript mainChar;
    public SpriteRenderer mainCharEyeLRend, mainCharEyeRRend;
    public GameObject[] mainCharHairs, mainCharLips;

    [Header ("Other Refs")]
	int eyesID, hairID, lipsID, outfitID;
    public Sprite activeButton, inactiveButton;
    public Image[] buttons;
    public GameObject[] tabs;
	public GameObject changeRoom;
	/// <summary>
	/// ContinueStory calls SelectOption0 on this node once and then clears it, so each change
	/// resumes the story only once.
	/// </summary>
	[HideInInspector]public PassagScript nodeToContinueFromAfterChange;

	void OnEnable ()
	{
		// OnEnable also runs on the first activation, before Start, so the preview's mask is
		// copied from the main character every time the room opens.
		SwapItemTabs(0);
        previewChar.mask.SetActive(mainChar.mask.activeSelf);
    }
	
    public void SwapItemTabs (int id)
    {
        // buttons and tabs are parallel arrays: tabs needs at least buttons.Length entries, and id
        // must be a valid index in both.
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].sprite = inactiveButton;
            tabs[i].SetActive(false);
        }
        buttons[id].sprite = activeButton;
        tabs[id].SetActive(true);
    }
    // Use this for initialization
    void Start ()
	{       
        // Instance is assigned in Start, not Awake, so it is still null for any code that reads it
        // before this object's Start has run.
        Instance = this;
        // Clothes look
        previewChar.EquipDefaultClothes();

        // Get from Prefs
        eyesID = PlayerPrefs.GetInt ("lastUsedEyes");
        hairID = PlayerPrefs.GetInt ("lastUsedHair");
        lipsID = PlayerPrefs.GetInt ("lastUsedLips");
        outfitID = PlayerPrefs.GetInt ("lastUsedOutfit");


        // Create previw choice
        //preview hairs
        for (int i = 0; i < previewHairs.Length; i++)
        {
            previewHairs[i].SetActive(false);
        }
        previewHairs[hairID].SetActive(true);

        //preview lips
        for (int i = 0; i < previewLips.Length; i++)
        {
            previewLips[i].SetActive(false);
        }
        previewLips[lipsID].SetActive(true);

        //preview outfit
        previewChar.clothesRends.SetNewClothes(outfits[outfitID]);
        previewChar.mask.SetActive(false);

        //preview eyes
        previewEyeLRend.sprite = eyes[eyesID].eyeR;
        previewEyeRRend.sprite = eyes[eyesID].eyeL;

        // Create main char choice
        ApplyChangesToMainChar();


        // Close edit char menu
        changeRoom.SetActive (false);

        // musicOn reads 0 when it was never set, so audio is on by default and only a stored
        // non-zero value mutes it.
        if (PlayerPrefs.GetInt("musicOn") == 0)
        {
            AudioManager.Instance.EnableAudio();
        }
        else
        {
            AudioManager.Instance.MuteAudio();
        }
    }

    public void ApplyChangesToMainChar ()
    {
        //main hairs
        for (int i = 0; i < mainCharHairs.Length; i++)
        {
            mainCharHairs[i].SetActive(false);
        }
        mainCharHairs[hairID].SetActive(true);

        //main lips
        for (int i = 0; i < mainCharLips.Length; i++)
        {
            mainCharLips[i].SetActive(false);
            // Every lips object is renamed "Unused" and only the chosen one "Usta", so exactly one
            // active lips object has that name.
            mainCharLips[i].name = "Unused";
        }
        mainCharLips[lipsID].SetActive(true);
        mainCharLips[lipsID].name = "Usta";


        //main outfit
        mainChar.clothesRends.SetNewClothes(outfits[outfitID]);

        //main eyes
        mainCharEyeLRend.sprite = eyes[eyesID].eyeR;
        mainCharEyeRRend.sprite = eyes[eyesID].eyeL;
    }

    
    //preview button click
    public void ChangeHair (int id)
    {
        // Only the preview changes here; the main character keeps its look until
        // ApplyChangesToMainChar runs.
        hairID = id;
        for (int i = 0; i < previewHairs.Length; i++)
        {
            previewHairs[i].SetActive(false);
        }
        previewHairs[id].SetActive(true);
    }

    public void ChangeLips (int id)
    {
        for (int i = 0; i < previewLips.Length; i++)
        {
            previewLips[i].SetActive(false);
        }
        previewLips[id].SetActive(true);
        lipsID = id;
    }

    public void ChangeOutfit (int id)
    {
        previewChar.clothesRends.SetNewClothes(outfits[id]);
        outfitID = id;
    }

    public void ChangeEyes (int id)
    {
        previewEyeLRend.sprite = eyes[id].eyeR;
        previewEyeRRend.sprite = eyes[id].eyeL;
        eyesID = id;
        AudioManager.Instance.PlayClickSound();
    }

    //if you exit the preview
    public void SaveLastUsedItem ()
    {
        // set Prefs
        PlayerPrefs.SetInt("lastUsedEyes", eyesID);

        PlayerPrefs.SetInt("lastUsedHair", hairID);

        PlayerPrefs.SetInt("lastUsedLips", lipsID);

        PlayerPrefs.SetInt("lastUsedOutfit", outfitID);

        // Save writes the keys to disk now instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }
    //you exit story without saving preview
    public void EquipDefaultClothes ()
    {
        // Get from Prefs
        eyesID = PlayerPrefs.GetInt("lastUsedEyes");
        hairID = PlayerPrefs.GetInt("lastUsedHair");
        lipsID = PlayerPrefs.GetInt("lastUsedLips");
        outfitID = PlayerPrefs.GetInt("lastUsedOutfit"); 


        //preview hairs


        for (int i = 0; i < previewHairs.Length; i++)
        {
            previewHairs[i].SetActive(false);
        }
        previewHairs[hairID].SetActive(true);

        //preview lips
        for (int i = 0; i < previewLips.Length; i++)
        {
            previewLips[i].SetActive(false);
        }
        previewLips[lipsID].SetActive(true);

        //preview outfit
        previewChar.clothesRends.SetNewClothes(outfits[outfitID]);
        previewChar.mask.SetActive(false);

        //preview eyes
        previewEyeLRend.sprite = eyes[eyesID].eyeR;
        previewEyeRRend.sprite = eyes[eyesID].eyeL;

        // Create main char choice
        ApplyChangesToMainChar();
        // Also hides the main character's mask, which ApplyChangesToMainChar leaves untouched.
        mainChar.mask.SetActive(false);

        PlayerPrefs.Save();
    }

    public void ShowChangeRoom ()
	{
		changeRoom.SetActive (true);
	}

	public void HideChangeRoom ()
	{
		changeRoom.SetActive (false);
	}

    public void ContinueStory ()
    {
        // Add stuff to prefs
        SaveLastUsedItem();

        ApplyChangesToMainChar();

		changeRoom.SetActive (false);

        if (nodeToContinueFromAfterChange != null)
		{
			nodeToContinueFromAfterChange.SelectOption0();
			changeRoom.SetActive (false);
		}

		nodeToContinueFromAfterChange = null;

        AudioManager.Instance.PlayClickSound();
    }
    
    public void Vibrate()
    {
        if (!Application.isEditor)
        {
            // Outside the editor, this calls a Java method named Vibrate on the current Android
            // activity through the player class. The using blocks release both Java references
            // afterwards.
            using (AndroidJavaClass m_UnityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject m_UnityActivity = m_UnityClass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    m_UnityActivity.Call("Vibrate", string.Empty);
                }
            }
        }
    }

}
