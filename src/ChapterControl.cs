/*
 * Manages story chapters: starting or resuming one, showing the lock panel for a locked one, and
 * destroying the open one. StartChapter stores the chosen id in a static field, resets clothes,
 * and then either shows the timer panel, shows the resume options or starts the chapter over.
 * ContinueChapter and StartOverChapter rely on the id and saved passage that StartChapter set, so
 * StartChapter must run first. Both create the chapter prefab and open the story 1.5 seconds
 * later. SwapChapters reloads the chapter prefabs only when the saved language has changed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class ChapterControl : MonoBehaviour {

	public static ChapterControl Instance;

	public Sprite[] chapterIcons;

	public LngSet importedChapters;

	public GameObject currentChapter;


	public int chapterGemPrice;

	string lastPassage;
	public static int currentChapterID;

	string currentLngForChapters;

	void Awake () {
	
		Instance = this;
	
	}
	//Starts chapter
	public void StartChapter(int id) {

		currentChapterID = id;
		RefScript.Instance.ResetAllCharsClothes ();
		GameControl.Instance.EquipDefaultClothes ();


		//First check if chapter is locked
		if(id > 0 && MainMenuScript.Instance.chapterButtons[id].transform.Find("Timer").gameObject.activeSelf) {

			MainMenuScript.Instance.timerPanelChapterDisplay.sprite = chapterIcons[id];
			MainMenuScript.Instance.ShowTimerPanel(chapterGemPrice);

		} else {
			
			// Each chapter has its own key, so chapter 2 reads "lastPlayedPassage2".
			lastPassage = PlayerPrefs.GetString("lastPlayedPassage" + currentChapterID);
			Debug.Log(lastPassage);

			// A missing, "chapterend" or "Start" passage leaves nothing to resume, so the chapter
			// starts over; otherwise the options panel lets the player choose.
			if(!string.IsNullOrEmpty(lastPassage) && lastPassage != "chapterend" && lastPassage != "Start") {
				MainMenuScript.Instance.chapIconDisplay.sprite = chapterIcons[id];
				MainMenuScript.Instance.optionsPanel.SetActive(true);
			} else {

				StartOverChapter();

			}

		}

	}

	//Continue chapter
	public void ContinueChapter() {

		currentChapter = Instantiate(importedChapters.chapters[currentChapterID]);

		currentChapter.GetComponent<Canvas>().worldCamera = Camera.main;

		currentChapter.GetComponent<ChapterScript>().ContinueChapter(lastPassage);

		// Invoke finds the method by name, so renaming ContinueWithDelay breaks the delayed start
		// without a compile error.
		Invoke("ContinueWithDelay", 1.5f);

	}

	public void ContinueWithDelay() {

		MainMenuScript.Instance.StartStory();

	}

	public void StartOverWithDelay() {

		MainMenuScript.Instance.StartStory();

	}

	public void StartOverChapter() {

		currentChapter = Instantiate(importedChapters.chapters[currentChapterID]);

		currentChapter.GetComponent<Canvas>().worldCamera = Camera.main;
		currentChapter.GetComponent<ChapterScript>().StartOver();

		Invoke("StartOverWithDelay", 1.5f);

	}
		

	public void CloseChapter() {
		
		// Only the most recent instance is destroyed, and currentChapter still refers to the
		// destroyed object afterwards.
		Destroy(currentChapter);

	}

	public void SwapChapters() {
		
		var currentLanguage = PlayerPrefs.GetString("UsedLanguage");

		if(currentLngForChapters != currentLanguage) {

			currentLngForChapters = currentLanguage;

			importedChapters = new LngSet();
			// Keeps the text after the first underscore, so "ab_Cd" gives the prefix
			// "Chapters/ab_Cd/Cd". With no underscore, IndexOf returns -1 and the whole name is
			// kept.
			var lngName = currentLanguage.Substring(currentLanguage.IndexOf("_") + 1);
			var lngPath = "Chapters/" + currentLanguage + "/" + lngName;
			importedChapters.chapters[0] = (GameObject)Resources.Load(lngPath + "Chapter1", typeof(GameObject));
			importedChapters.chapters[1] = (GameObject)Resources.Load(lngPath + "Chapter2", typeof(GameObject));
			importedChapters.chapters[2] = (GameObject)Resources.Load(lngPath + "Chapter3", typeof(GameObject));
			importedChapters.chapters[3] = (GameObject)Resources.Load(lngPath + "Chapter4", typeof(GameObject));
			importedChapters.chapters[4] = (GameObject)Resources.Load(lngPath + "Chapter5", typeof(GameObject));
			importedChapters.chapters[5] = (GameObject)Resources.Load(lngPath + "Chapter6", typeof(GameObject));
			importedChapters.chapters[6] = (GameObject)Resources.Load(lngPath + "Chapter7", typeof(GameObject));
			importedChapters.chapters[7] = (GameObject)Resources.Load(lngPath + "Chapter8", typeof(GameObject));


		}

	}

}
