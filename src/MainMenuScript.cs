/*
 * Drives the menu screen, the chapter list and the shop: it turns panels on and off, keeps the gem
 * balance in the static totalGems and writes it to PlayerPrefs under "gems", and triggers ads and
 * rewards through AdManager and NativeADControl. Start loads saved state, hides every panel except
 * the main menu and counts launches toward the rate prompt. Many steps run later through Invoke or
 * coroutines rather than at once. Chapter timers are stored as DateTime binary strings that
 * CheckUnlockedChapters reads back, and RefreshTimer, ShowTimerPanel and BuyChapter all work on
 * the chapter those last picked.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Purchasing;

/// <summary>
/// Main menu script, controlls all the stuff withing the game.
/// </summary>
public class MainMenuScript : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so other scripts can reach the menu once the scene has loaded; if more than
	/// one exists, the last to wake is kept.
	/// </summary>
	public static MainMenuScript Instance;

	public GameObject mainMenu;
	public GameObject settingsMenu;
	public GameObject chapterMenu;
	public GameObject gameMenu;
	public GameObject rateMenu;
	public GameObject optionsPanel;
	public GameObject shopPanel;
	public GameObject exitMenu;
	public Text gemDisplay;
	public GameObject watchVideoButtonShop;
	public GameObject videoFinished;
	public GameObject videoNotFinished;
	public GameObject chapterDoneMenu;
	public GameObject timerPanel;
	public Image timerPanelChapterDisplay;
	public Text chapterPriceDisplay;
	public Text chapterUnlockTimeDisplay;
	public Image chapIconDisplay;
	public GameObject dailyRewardPanel;
	public GameObject facebookGemIndicator;
	public GameObject instaGemIndicator;
	public GameObject afterRateOrLikeReward;
	public GameObject dropdownMenu;
	public GameObject mainMenuEffect;
	public GameObject flareEffect;
	public Animator splashAnimator;
	public Button[] chapterButtons;
	public static int totalGems;
	public GameObject animatedGem;
	public GameObject askToWatchVideo;
	public static bool showingAd;

	private System.DateTime unlockTime;
	private Text timerDisplayToUpdate;
	private int chapterOnTimerId;
	/// <summary>
	/// Static, but only assigned in Start, so SetChapterUnlockTime must not run before Start or the
	/// unlock time would be the current time.
	/// </summary>
	private static System.TimeSpan fiveHours;
	private System.TimeSpan tmpSpan;
	private bool refresh;
	private int tmpChapterPrice;
	private WaitForSeconds oneSecond;
	private WaitForEndOfFrame oneFrame;

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		oneSecond = new WaitForSeconds(1);
		oneFrame = new WaitForEndOfFrame();
		fiveHours = new System.TimeSpan(5, 0, 0);

		// A first-ever launch has no "gems" key and starts with 10 gems, which are saved right
		// away so later launches read them back.
		AdManager.ShowInterstitial();

		if (PlayerPrefs.HasKey("gems"))
		{
			totalGems = PlayerPrefs.GetInt("gems");
		}
		else
		{
			PlayerPrefs.SetInt("gems", 10);
			PlayerPrefs.Save();
			totalGems = 10;
		}

		TextManager.Init();

		gemDisplay.text = totalGems.ToString();

		rateMenu.SetActive(false);
		settingsMenu.SetActive(false);
		mainMenu.SetActive(true);
		chapterMenu.SetActive(false);
		gameMenu.SetActive(false);
		flareEffect.SetActive(true);
		optionsPanel.SetActive(false);
		shopPanel.SetActive(false);
		chapterDoneMenu.SetActive(false);
		videoFinished.SetActive(false);
		videoNotFinished.SetActive(false);
		timerPanel.SetActive(false);
		askToWatchVideo.SetActive(false);
		splashAnimator.gameObject.SetActive(false);
		dropdownMenu.SetActive(false);

		// Launch counting for the rate prompt: with counts 0, 1 and 2 stored, the third launch
		// reads 2, raises it to 3, shows the prompt and resets the count to 0. Once "rated" is 1
		// this block is skipped.
		settingsMenu.GetComponent<SettingsMenuScript>().InitDropdownSoundIcons();

		if (PlayerPrefs.GetInt("rated") == 0)
		{
			int starts = PlayerPrefs.GetInt("numberOfStarts");
			starts++;

			if (starts >= 3)
			{
				PlayerPrefs.SetInt("numberOfStarts", 0);
				rateMenu.SetActive(true);
				flareEffect.SetActive(false);
			}
			else
			{
				PlayerPrefs.SetInt("numberOfStarts", starts);
			}

			PlayerPrefs.Save();
		}

		// A stored value of 0, or no key at all, means the music is on.
		if (PlayerPrefs.GetInt("musicOn") == 0)
		{
			AudioManager.Instance.EnableAudio();
			AudioManager.Instance.PlayMainMenuMusic();
			Debug.Log("audio ON");
		}
		else
		{
			AudioManager.Instance.MuteAudio();
			Debug.Log("audio OFF");
		}


		// videoButtonGO has to be cached here, before DeactivateWatchVideoButtonAndStopAnims runs,
		// because every method that shows or hides the video button uses it.
		videoButtonGO = watchVideoButton.gameObject;
		DeactivateWatchVideoButtonAndStopAnims();
		CheckForVideo();

		// Hands shared UI objects to PassagScript's static fields so that script can open the shop
		// and video popups without holding a reference to this menu.
		PassagScript.oneFrame = new WaitForEndOfFrame();
		PassagScript.shopPanel = shopPanel;
		PassagScript.videoFinished = videoFinished;
		PassagScript.videoNotFinished = videoNotFinished;
		PassagScript.askTowatchVideo = askToWatchVideo;
		PassagScript.dropDownMenu = dropdownMenu;

		if (PlayerPrefs.GetInt("clickedFB") == 0)
		{
			facebookGemIndicator.SetActive(true);
		}
		else
		{
			facebookGemIndicator.SetActive(false);
		}

		if (PlayerPrefs.GetInt("clickedInsta") == 0)
		{
			instaGemIndicator.SetActive(true);
		}
		else
		{
			instaGemIndicator.SetActive(false);
		}

		NativeADControl.ShowMainMenuNativeAD();

		if (dailyRewardPanel != null)
		{
			dailyRewardPanel.SetActive(true);
		}
	}

	/// <summary>
	/// Adds 100 gems to the balance and display only; nothing is written to PlayerPrefs here, so
	/// the amount is saved only when a later call saves "gems".
	/// </summary>
	public void AddGemsSpecialyForSyrarex()
	{
		totalGems += 100;
		gemDisplay.text = totalGems.ToString();
	}

	public void FinishChapter()
	{
		// If no ChapterScript is in the scene, the null Transform throws; the exception is only
		// logged and the page still flips.
		try
		{
			Transform chapter = FindObjectOfType<ChapterScript>().transform;
			for (int i = 0; i < chapter.childCount; i++)
			{
				if (chapter.GetChild(i).name == "chapterend")
				{
					chapter.GetChild(i).gameObject.SetActive(true);
					break;
				}
			}
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
		}

		FlipPage();
	}

	public void FlipPage()
	{
		// Invoke looks up methods by their string name, so renaming DelayedFlip (or any other
		// method invoked by name in this class) silently stops the call.
		Invoke("DelayedFlip", 2f);
	}

	private void DelayedFlip()
	{
		AutoFlip.Instance.FlipRightPage();
	}


	public void ToggleDropdownMenu()
	{
		dropdownMenu.SetActive(!dropdownMenu.activeSelf);
	}

	public void PlayClickAudio()
	{
		AudioManager.Instance.PlayClickSound();
	}

	/// <summary>
	/// Escape closes only the topmost open panel, taken in the order of the branches below; when
	/// nothing is open it brings up the exit menu. A click sound plays on every Escape press.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (dropdownMenu.activeSelf)
			{
				dropdownMenu.SetActive(false);
			}
			else if(askToWatchVideo.activeSelf)
			{
				askToWatchVideo.SetActive(false);
			}
			else if (dailyRewardPanel != null)
			{
				dailyRewardPanel.GetComponent<DailyChallangeScript>().CollectReward();
			}
			else if (afterRateOrLikeReward.activeSelf)
			{
				afterRateOrLikeReward.SetActive(false);
			}
			else if (gemsBoughtPopup.activeSelf)
			{
				gemsBoughtPopup.SetActive(false);
			}
			else if (timerPanel.activeSelf)
			{
				timerPanel.SetActive(false);
			}
			else if (videoFinished.activeSelf)
			{
				videoFinished.SetActive(false);
			}
			else if (videoNotFinished.activeSelf)
			{
				videoNotFinished.SetActive(false);
			}
			else if (chapterDoneMenu.activeSelf)
			{
				chapterDoneMenu.SetActive(false);
			}
			else if (shopPanel.activeSelf)
			{
				CloseShopPanel();
			}
			else if (gameMenu.activeSelf)
			{
				GoHome();
			}
			else if (optionsPanel.activeSelf)
			{
				optionsPanel.SetActive(false);
			}
			else if (settingsMenu.activeSelf)
			{
				CloseSettingsMenu();
				settingsMenu.SetActive(false);
				mainMenuEffect.SetActive(true);
				flareEffect.SetActive(true);
			}
			else if (chapterMenu.activeSelf)
			{
				chapterMenu.SetActive(false);
				mainMenuEffect.SetActive(true);
				flareEffect.SetActive(true);

				CloseChaptersMenu();
			}
			else if (rateMenu.activeSelf)
			{
				rateMenu.SetActive(false);
				flareEffect.SetActive(true);
			}
			else if (exitMenu.activeSelf)
			{
				exitMenu.SetActive(false);
			}
			else if (!exitMenu.activeSelf)
			{
				exitMenu.SetActive(true);
			}

			PlayClickAudio();
		}
	}

	/// <summary>
	/// Starts the story.
	/// </summary>
	public void StartStory()
	{
		AdManager.HideBanner();

		gameMenu.SetActive(true);
		chapterMenu.SetActive(false);
		mainMenu.SetActive(false);
		settingsMenu.SetActive(false);
		shopPanel.SetActive(false);
		optionsPanel.SetActive(false);
		chapterDoneMenu.SetActive(false);

		DeactivateWatchVideoButtonAndStopAnims();
		CheckForVideo();
	}

	/// <summary>
	/// Returns to chapter selection menu.
	/// </summary>
	public void GoHome()
	{
		// Goes back to the chapter list and resets the game view: the camera returns to (0, 0,
		// -10), the current background name is cleared and the ending splash plays.
		DeactivateWatchVideoButtonAndStopAnims();
		chapterMenu.SetActive(true);
		CheckUnlockedChapters();
		gameMenu.SetActive(false);
		mainMenu.SetActive(true);
		settingsMenu.SetActive(false);
		mainMenuEffect.SetActive(false);
		flareEffect.SetActive(false);
		shopPanel.SetActive(false);
		chapterDoneMenu.SetActive(false);
		GameControl.Instance.HideChangeRoom();
		ChapterControl.Instance.CloseChapter();
		AudioManager.Instance.PlayMainMenuMusic();
		RefScript.currentActiveBg = string.Empty;
		PlayerPrefs.Save();
		optionsPanel.SetActive(false);

		ShowSplash(false);

		CheckForVideo();
		Camera.main.transform.position = new Vector3(0, 0, -10);
		RefScript.Instance.DeactivateAll();

	}

	public void ShowSplash(bool fromStart)
	{
		Debug.Log("Show splash");

		splashAnimator.gameObject.SetActive(true);

		if (fromStart)
		{
			splashAnimator.Play("LogoDemoStart", 0, 0);
		}
		else
		{
			splashAnimator.Play("LogoDemoEnd", 0, 0);
		}

		// Whichever animation plays, the splash object is turned off 1.5 s later.
		Invoke("DeactivateSplash", 1.5f);
	}

	/// <summary>
	/// Sequence: the current passage is hidden, the start splash plays, the interstitial is shown
	/// at 1.4 s, the end splash starts at 1.5 s and DeactivateSplash runs at 3.0 s. showingAd stays
	/// true until that final step.
	/// </summary>
	public void ShowSplashForAd()
	{
		showingAd = true;
		ChapterScript.currentPassage.gameObject.SetActive(false);
		splashAnimator.gameObject.SetActive(true);
		splashAnimator.Play("LogoDemoStart", 0, 0);
		Invoke("ShowAd", 1.4f);
		Invoke("HideSplashForAd", 1.5f);
	}

	void ShowAd()
	{
		AdManager.ShowInterstitial();
	}

	void HideSplashForAd()
	{
		RefScript.DoChange();
		splashAnimator.Play("LogoDemoEnd", 0, 0);
		Invoke("DeactivateSplash", 1.5f);
	}

	/// <summary>
	/// Reactivates the first link of the current passage; the empty catch ignores a missing passage
	/// or an empty linkRefs array, so the splash is still hidden in either case.
	/// </summary>
	public void DeactivateSplash()
	{
		showingAd = false;
		try
		{
			ChapterScript.currentPassage.linkRefs[0].SetActive(true);
		}
		catch { }
		splashAnimator.gameObject.SetActive(false);
	}

	/// <summary>
	/// Disables the main rate menu and doesnt ever show it again cause player is not a fan to rate games xD.
	/// </summary>
	public void DontRateEverEverEverAgain()
	{
		PlayerPrefs.SetInt("rated", 1);
		PlayerPrefs.Save();
		rateMenu.SetActive(false);
		flareEffect.SetActive(true);
	}


	/// <summary>
	/// Shows the chapter done and congratulation menu.
	/// </summary>
	public void ShowChapterDoneMenu()
	{
		// Completing a chapter gives 2 gems, saved at once; the menu appears 1.3 s later and the
		// gem animation 0.5 s after that, 1.8 s in total.
		totalGems += 2;
		PlayerPrefs.SetInt("gems", totalGems);
		PlayerPrefs.Save();
		gemDisplay.text = totalGems.ToString();

		Invoke("ShowChapterDoneDelay", 1.3f);

		CheckForVideo();
	}

	/// <summary>
	/// Subtracts the amount, then saves and redraws. Callers that have already added gems pass 0 so
	/// that this only saves and refreshes the display.
	/// </summary>
	public void RefreshGemDisplay(int amoutToDeduce)
	{
		totalGems -= amoutToDeduce;
		PlayerPrefs.SetInt("gems", totalGems);
		PlayerPrefs.Save();
		gemDisplay.text = totalGems.ToString();
		CheckForVideo();
	}

	/// <summary>
	/// Asks AdManager to look for a video only while none is known to be available.
	/// </summary>
	private void CheckForVideo()
	{
		if (AdManager.isVideoAvailable == false)
		{
			AdManager.CheckIfVideoAvailable();
		}
	}

	private void ShowChapterDoneDelay()
	{
		chapterDoneMenu.SetActive(true);
		Invoke("AnimateGem", 0.5f);
	}


	private void AnimateGem()
	{
		animatedGem.SetActive(true);
	}

	/// <summary>
	/// Shows the shop panel.
	/// </summary>
	public void ShowShopPanel()
	{
		CheckForVideo();

		AdManager.HideBanner();

		// The video button or shop native ad is chosen 0.2 s after the panel opens, after the
		// availability check above has been requested.
		Invoke("ActivateShopVideoButton", 0.2f);
		flareEffect.SetActive(false);
		mainMenuEffect.SetActive(false);
		shopPanel.SetActive(true);
	}


	/// <summary>
	/// Shows the Watch Video button on the Shop screen when a video is available, otherwise shows the native ad.
	/// </summary>
	public void ActivateShopVideoButton()
	{
		if (AdManager.isVideoAvailable)
		{
			watchVideoButtonShop.SetActive(true);
			NativeADControl.HideShopNativeAD();
		}
		else
		{
			watchVideoButtonShop.SetActive(false);
			NativeADControl.ShowShopMenuNativeAD();
		}
	}


	/// <summary>
	/// Closes the shop panel.
	/// </summary>
	public void CloseShopPanel()
	{
		// The main menu effects, banner and native ad come back only when no other full menu is
		// still open under the shop.
		if (gameMenu.activeSelf == false && settingsMenu.activeSelf == false && chapterMenu.activeSelf == false && chapterDoneMenu.activeSelf == false)
		{
			flareEffect.SetActive(true);
			mainMenuEffect.SetActive(true);
			AdManager.ShowBanner();
			NativeADControl.ShowMainMenuNativeAD();
		}
		watchVideoButtonShop.SetActive(false);
		shopPanel.SetActive(false);
	}

	public void AskToWatchViedeo()
	{
		askToWatchVideo.SetActive(true);
	}


	/// <summary>
	/// Shows the video.
	/// </summary>
	public void ShowVideo()
	{
		askToWatchVideo.SetActive(false);
		AdManager.ShowRewardVideo();
		watchVideoButtonShop.SetActive(false);
		videoButtonGO.SetActive(false);
		// The reward is decided 0.5 s after the video is requested, from
		// AdManager.didFinishWatchingVideo; a finished video gives 2 gems.
		Invoke("AwardPlayerAfterVideo", 0.5f);
	}


	/// <summary>
	/// Awards the player after video.
	/// </summary>
	private void AwardPlayerAfterVideo()
	{
		if (AdManager.didFinishWatchingVideo)
		{
			videoFinished.SetActive(true);
			videoNotFinished.SetActive(false);
			totalGems += 2;
			Invoke("AnimateGem", 0.75f);
			PlayerPrefs.SetInt("gems", totalGems);
			PlayerPrefs.Save();
			gemDisplay.text = totalGems.ToString();
		}
		else
		{
			videoFinished.SetActive(false);
			videoNotFinished.SetActive(true);
		}
		// This also locks the in-game video button for 5 s.
		DeactivateWatchVideoButtonAndStopAnims();

		if (shopPanel.activeSelf)
		{
			ActivateShopVideoButton();
		}
	}

	/// <summary>
	/// Checks which chapter are alredy unlocked.
	/// </summary>
	public void CheckUnlockedChapters()
	{
		NativeADControl.HideMainMenuNativeAD();

		// Starts at index 1, so this method never changes the first button. An unlocked chapter
		// either opens because its time has passed, shows a countdown, or opens early if it was
		// bought; a locked one gets its lock and no timer.
		for (int i = 1; i < chapterButtons.Length; i++)
		{
			if (PlayerPrefs.GetInt("chapterUnlocked" + i) == 1)
			{
				chapterButtons[i].interactable = true;
				chapterButtons[i].transform.Find("Lock").gameObject.SetActive(false);

				// Reads back the ToBinary string written by SetChapterUnlockTime. Every unlocked
				// chapter needs that key, because an empty string does not parse as a long.
				unlockTime = System.DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("chapterUnlockTime" + i)));

				if (System.DateTime.Now > unlockTime)
				{
					chapterButtons[i].transform.Find("Timer").gameObject.SetActive(false);
					PlayerPrefs.SetInt("hasActiveTimer", 0);
				}
				else
				{
					if (PlayerPrefs.GetInt("chapterBought" + i) == 0)
					{
						chapterButtons[i].transform.Find("Timer").gameObject.SetActive(true);
						// The countdown label and chapter index are single fields, so with several
						// chapters on a timer they point to the last one in the loop. RefreshTimer
						// reads them, along with unlockTime, on every tick.
						timerDisplayToUpdate = chapterButtons[i].transform.Find("Timer").GetChild(0).GetComponent<Text>();
						chapterOnTimerId = i;
						StartCoroutine(RefreshTimer());
					}
					else
					{
						chapterButtons[i].interactable = true;
						chapterButtons[i].transform.Find("Lock").gameObject.SetActive(false);
						chapterButtons[i].transform.Find("Timer").gameObject.SetActive(false);
					}
				}
			}
			else
			{
				chapterButtons[i].interactable = false;
				chapterButtons[i].transform.Find("Lock").gameObject.SetActive(true);
				chapterButtons[i].transform.Find("Timer").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Refreshs the timer.
	/// </summary>
	/// <returns>The timer.</returns>
	private IEnumerator RefreshTimer()
	{
		refresh = true;

		Debug.Log("StartedRefres");

		// Writes the gem price into a nested child of the chapter button; the path through child
		// indices must match the button prefab.
		chapterButtons[chapterOnTimerId].transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = ChapterControl.Instance.chapterGemPrice.ToString();

		while (chapterMenu.activeSelf && refresh)
		{
			// Example: 4 h 3 min 7 s left is shown as "04:03:07". The loop ends when the chapter
			// menu closes or the unlock time passes, which also hides the timer and clears
			// "hasActiveTimer".
			tmpSpan = unlockTime.Subtract(System.DateTime.Now);
			timerDisplayToUpdate.text = string.Format("{0:D2}:{1:D2}:{2:D2}", tmpSpan.Hours, tmpSpan.Minutes, tmpSpan.Seconds);

			if (System.DateTime.Now > unlockTime)
			{
				chapterButtons[chapterOnTimerId].transform.Find("Timer").gameObject.SetActive(false);
				refresh = false;
				PlayerPrefs.SetInt("hasActiveTimer", 0);
			}
			yield return oneSecond;
		}
	}

	/// <summary>
	/// Sets the chapter unlock time.
	/// </summary>
	/// <param name="chapterID">Chapter I.</param>
	public void SetChapterUnlockTime(int chapterID)
	{
		// Runs only the first time for a chapter, so reopening it never pushes the unlock time
		// back. The time is set to now plus five hours.
		if (PlayerPrefs.HasKey("chapterUnlockTime" + chapterID.ToString()) == false)
		{
			System.DateTime d = System.DateTime.Now + fiveHours;
			PlayerPrefs.SetString("chapterUnlockTime" + chapterID.ToString(), d.ToBinary().ToString());
			PlayerPrefs.SetString("dayUnlock", d.DayOfWeek.ToString());
			PlayerPrefs.SetInt("hourUnlock", d.Hour);
			PlayerPrefs.SetInt("minuteUnlock", d.Minute);
			PlayerPrefs.SetInt("secondUnlock", d.Second);
			PlayerPrefs.SetInt("hasActiveTimer", 1);
			PlayerPrefs.Save();
		}
	}


	/// <summary>
	/// Shows the timer panel and refreshes the remaining time.
	/// </summary>
	/// <param name="price">Chapter price in gems.</param>
	public void ShowTimerPanel(int price)
	{
		// The price is kept for BuyChapter, which is called later from the panel.
		tmpChapterPrice = price;

		timerPanel.SetActive(true);
		chapterPriceDisplay.text = price.ToString();
		// The panel shows no countdown of its own; it copies the label that RefreshTimer updates,
		// so that label must already have been set by CheckUnlockedChapters.
		StartCoroutine(RefreshTimerPanel());
	}


	/// <summary>
	/// Buy chapter with gems.
	/// </summary>
	public void BuyChapter()
	{
		// Example: with 15 gems and a price of 10, the balance drops to 5, the chapter starts and
		// chapterBought is saved, so CheckUnlockedChapters opens it before the timer ends. With
		// fewer gems than the price, the shop opens.
		if (totalGems >= tmpChapterPrice)
		{
			RefreshGemDisplay(tmpChapterPrice);
			chapterButtons[chapterOnTimerId].transform.Find("Timer").gameObject.SetActive(false);
			timerPanel.SetActive(false);
			ChapterControl.Instance.StartChapter(ChapterControl.currentChapterID);
			PlayerPrefs.SetInt("chapterBought" + chapterOnTimerId, 1);
			PlayerPrefs.SetInt("hasActiveTimer", 0);
			PlayerPrefs.Save();
		}
		else
		{
			timerPanel.SetActive(false);
			ShowShopPanel();
		}
	}

	/// <summary>
	/// Refreshs the timer panel.
	/// </summary>
	/// <returns>The timer panel.</returns>
	private IEnumerator RefreshTimerPanel()
	{
		while (timerPanel.activeSelf)
		{
			chapterUnlockTimeDisplay.text = timerDisplayToUpdate.text;
			yield return oneSecond;
		}
	}

	/// <summary>
	/// Opens the facebook.
	/// </summary>
	public void OpenFacebook()
	{
		Application.OpenURL("https://www.facebook.com/SampleStudioPage/");
		// The reward is given only the first time; the flag is saved when RefreshGemDisplay in the
		// reward method saves PlayerPrefs.
		if (PlayerPrefs.GetInt("clickedFB") == 0)
		{
			PlayerPrefs.SetInt("clickedFB", 1);
			Invoke("ShowAfterLikeOrRateReward", .5f);
		}
	}

	public void ShowAfterLikeOrRateReward()
	{
		facebookGemIndicator.SetActive(false);
		// Adds 2 gems directly, then RefreshGemDisplay(0) saves and redraws the new balance
		// without taking anything off.
		totalGems += 2;
		Invoke("AnimateGem", 0.75f);
		RefreshGemDisplay(0);

		afterRateOrLikeReward.SetActive(true);
	}

	/// <summary>
	/// Opens the instagram.
	/// </summary>
	public void OpenInstagram()
	{
		Application.OpenURL("https://www.instagram.com/sample_studio_page/");
		if (PlayerPrefs.GetInt("clickedInsta") == 0)
		{
			PlayerPrefs.SetInt("clickedInsta", 1);
			Invoke("ShowAfterInstaReward", .5f);
		}
	}

	public void ShowAfterInstaReward()
	{
		instaGemIndicator.SetActive(false);
		totalGems += 2;
		Invoke("AnimateGem", 0.75f);
		RefreshGemDisplay(0);

		afterRateOrLikeReward.SetActive(true);
	}

	/// <summary>
	/// watchVideoButton is a fill-animated Image whose GameObject is cached in videoButtonGO.
	/// wasButtonActive works as a lock: while it is true, CheckForVideoAndActivateButton does
	/// nothing.
	/// </summary>
	public Image watchVideoButton;
	GameObject videoButtonGO;
	bool wasButtonActive;
	
	/// <summary>
	/// When a video is available and the lock is free, the button fills in, stays 5 s, empties, and
	/// then the lock is released 5 s later.
	/// </summary>
	public void CheckForVideoAndActivateButton()
	{
		if (AdManager.isVideoAvailable == false)
		{
			AdManager.CheckIfVideoAvailable();
		}
		else if(wasButtonActive == false && videoFinished.activeSelf == false)
		{
			wasButtonActive = true;
			videoButtonGO.SetActive(true);
			StartCoroutine(ShowVideoButton());
		}
	}

	//show button anim
	IEnumerator ShowVideoButton()
	{
		while (watchVideoButton.fillAmount < 1 && videoButtonGO.activeSelf)
		{
			// fillAmount grows by deltaTime each frame, so going from 0 to 1 takes about one
			// second; deactivating the button stops the loop.
			watchVideoButton.fillAmount += Time.deltaTime;

			yield return oneFrame;
		}

		if (videoButtonGO.activeSelf)
		{
			Invoke("HideVideoButtonDelay", 5);
		}
	}

	void HideVideoButtonDelay()
	{
		if (videoButtonGO.activeSelf)
		{
			StartCoroutine(HideVideoButton());
		}
	}

	//hide button
	IEnumerator HideVideoButton()
	{
		while (watchVideoButton.fillAmount > 0 && videoButtonGO.activeSelf)
		{
			watchVideoButton.fillAmount -= Time.deltaTime;

			yield return oneFrame;
		}

		if (videoButtonGO.activeSelf)
		{
			// The lock is released only if the button was still showing at the end; an early hide
			// goes through DeactivateWatchVideoButtonAndStopAnims, which schedules its own
			// release.
			Invoke("EnableVideoButtonAgain", 5);
		}

		videoButtonGO.SetActive(false);
	}

	void EnableVideoButtonAgain()
	{
		wasButtonActive = false;
	}

	/// <summary>
	/// Hides the button and resets its fill, then keeps the lock on for 5 s so the button cannot
	/// reappear right away.
	/// </summary>
	void DeactivateWatchVideoButtonAndStopAnims()
	{
		videoButtonGO.SetActive(false);
		watchVideoButton.fillAmount = 0;
		wasButtonActive = true;
		Invoke("EnableVideoButtonAgain", 5);
	}

	/// <summary>
	/// The gems bought popup.
	/// </summary>
	public GameObject gemsBoughtPopup;

	/// <summary>
	/// Shows popup after player bought some amount of gems with iap.
	/// </summary>
	/// <param name="amount">Amount.</param>
	public void ShowGemsBoughtPopup(int amount)
	{
		totalGems += amount;
		gemDisplay.text = totalGems.ToString();
		PlayerPrefs.SetInt("gems", totalGems);
		PlayerPrefs.Save();
		gemsBoughtPopup.SetActive(true);

		// The amount label is found by child indices, so the popup's hierarchy must keep this
		// layout.
		gemsBoughtPopup.transform.GetChild(0).GetChild(4).GetComponent<Text>().text = amount.ToString();
		Invoke("AnimateGem", 0.5f);
	}

	public void ShowChaptersMenu()
	{
		chapterMenu.SetActive(true);
		flareEffect.SetActive(false);
		mainMenuEffect.SetActive(false);
		NativeADControl.ShowBookAds();
	}

	public void CloseChaptersMenu()
	{
		chapterMenu.SetActive(false);
		flareEffect.SetActive(true);
		mainMenuEffect.SetActive(true);
		NativeADControl.ShowMainMenuNativeAD();
	}

	public void ShowSettingsMenu()
	{
		settingsMenu.SetActive(true);
		flareEffect.SetActive(false);
		mainMenuEffect.SetActive(false);

		AdManager.HideBanner();
		NativeADControl.ShowSettingsMenuNativeAD();
	}

	public void CloseSettingsMenu()
	{
		settingsMenu.SetActive(false);
		flareEffect.SetActive(true);
		mainMenuEffect.SetActive(true);
		
		NativeADControl.ShowMainMenuNativeAD();
		AdManager.ShowBanner();

	}

	/// <summary>
	/// Quit this instance.
	/// </summary>
	public void Quit()
	{
		Application.Quit();
	}
}
