/*
 * LngSet gives the inspector eight chapter object slots. ChapterScript registers itself as
 * Instance when enabled, resets every character's clothes, and then activates either a named child
 * passage or the first passage.
 */
using UnityEngine;
using System;

[Serializable]
public class LngSet 
{
    public GameObject[] chapters;

    public LngSet()
    {
        chapters = new GameObject[8];
    }
}

public class ChapterScript : MonoBehaviour {
    public static ChapterScript Instance;

    public GameObject firstPassage;
    public static PassagScript currentPassage;
  
	void OnEnable () {
        Instance = this;


    }

    public void ContinueChapter(string passageName)
    {
        RefScript.Instance.ResetAllCharsClothes();
        // transform.Find with a plain name searches direct children only. An unknown name returns
        // null, and the call throws.
        transform.Find(passageName).gameObject.SetActive(true);
    }

    public void StartOver()
    {
        Debug.Log("calling startover");
        RefScript.Instance.ResetAllCharsClothes();
        // The key includes the chapter ID, so resetting chapter 3 writes "Start" under
        // lastPlayedPassage3 and leaves other chapters untouched.
        PlayerPrefs.SetString("lastPlayedPassage" + ChapterControl.currentChapterID, "Start");
        firstPassage.gameObject.SetActive(true);
    }
}
