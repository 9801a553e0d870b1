/*
 * Shows a daily reward panel and keeps a streak counter in PlayerPrefs. Start uses the stored
 * weekday and date of the last collection to choose one of three paths: remove the panel for
 * today, continue the streak, or restart it. ShowPanel then draws the checkmarks and locks for the
 * current step. CollectReward adds rewards[currentReward] to the shared gem total and stores
 * today's weekday, date and next step. Two seconds later it removes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DailyChallangeScript : MonoBehaviour
{
    public Text rewardDisplay;
    public GameObject[] checkmarks, locks;
    public Animator[] dailyButtonAnimators;
    public GameObject dailyGemWonEffect;

    public int[] rewards;
    int currentReward;
    bool didCollect;

    public void Start ()
    {        
            // GetString gives an empty string when nothing has been collected yet, which matches
            // no weekday below and so leads to a reset.
            string lastCollect = PlayerPrefs.GetString("lastCollect");        
        // A weekday comes round again each week, so a collection more than a day ago is a missed day.
        if (PlayerPrefs.HasKey("lastCollectDate")
            && (DateTime.Now.Date - DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("lastCollectDate")))).Days > 1)
        {
            lastCollect = string.Empty;
        }

        // If the reward was already collected today, the panel and its effect are removed. Destroy
        // only takes effect at the end of the frame, so the return is what stops the rest of
        // Start.
        if (lastCollect == DateTime.Now.DayOfWeek.ToString())
        {
            Debug.Log("same day");
            Destroy(gameObject);
            if (dailyGemWonEffect != null)
            {
                Destroy(dailyGemWonEffect);
            }

            return;
        }
        else
        {
            // Each case keeps the streak only if the last collection fell on the previous weekday.
            // For example, on a Wednesday, lastCollect "Tuesday" calls ShowPanel(false) and
            // resumes the stored step, while lastCollect "Monday" calls ShowPanel(true) and starts
            // again at step 0.
            switch (DateTime.Now.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    if (lastCollect == DayOfWeek.Sunday.ToString())
                    {
                        ShowPanel(false);
                    }
                    else
                    {
                        ShowPanel(true);
                    }
                    break;
                case DayOfWeek.Tuesday:
                    if (lastCollect == DayOfWeek.Monday.ToString())
                    {
                        ShowPanel(false);
                    }
                    else
                    {
                        ShowPanel(true);
                    }
                    break;
                case DayOfWeek.Wednesday:
                    if (lastCollect == DayOfWeek.Tuesday.ToString())
                    {
                        ShowPanel(false);
                    }
                    else
                    {
                        ShowPanel(true);
                    }
                    break;
                case DayOfWeek.Thursday:
                    if (lastCollect == DayOfWeek.Wednesday.ToString())
                    {
                        ShowPanel(false);
                    }
                    else
                    {
                        ShowPanel(true);
                    }
                    break;
                case DayOfWeek.Friday:
                    if (lastCollect == DayOfWeek.Thursday.ToString())
                    {
                        ShowPanel(false);
                    }
                    else
                    {
                        ShowPanel(true);
                    }
                    break;
                case DayOfWeek.Saturday:
                    if (lastCollect == DayOfWeek.Friday.ToString())
                    {
                        ShowPanel(false);
                    }
                    else
                    {
                        ShowPanel(true);
                    }
                    break;
                case DayOfWeek.Sunday:
                    if (lastCollect == DayOfWeek.Saturday.ToString())
                    {
                        ShowPanel(false);
                    }
                    else
                    {
                        ShowPanel(true);
                    }
                    break;
                default:
                    print("Incorrect intelligence level.");
                    break;
            }
        }       

    }
		
	void ShowPanel(bool reset = false)
	{
        // True restarts the streak: the stored step is set to 0 before it is read back below.
        if (reset)
        {
            PlayerPrefs.SetInt("currentReward", 0);       
        }

        currentReward = PlayerPrefs.GetInt("currentReward");  
        
        // Wraps after the last reward: with seven rewards, a stored step of 7 shows the first
        // reward again, and CollectReward then stores 1. checkmarks, locks and
        // dailyButtonAnimators are indexed with this same step, so each needs at least
        // rewards.Length entries.
        if (currentReward >= rewards.Length)
        {
            currentReward = 0;
        }

        rewardDisplay.text = "x" + rewards[currentReward].ToString();
        // Every day before the current step is shown as done and unlocked.
        for (int i = 0; i < currentReward; i++) {
            checkmarks[i].SetActive (true);
            locks[i].SetActive (false);
        }
        locks[currentReward].SetActive (false);
        // The current step is unlocked, but its checkmark is drawn empty.
        checkmarks [currentReward].GetComponent<Image> ().fillAmount = 0.0f;
	}

    public void CollectReward()
    {
        // Stops a second tap from paying twice while the panel waits to be destroyed.
        if (didCollect)
            return;
        
        didCollect = true;
        PlayerPrefs.SetString("lastCollect", DateTime.Now.DayOfWeek.ToString());
        // The date is stored as ToBinary of today's midnight; Start reads it back with FromBinary
        // to find a gap of more than one day.
        PlayerPrefs.SetString("lastCollectDate", DateTime.Now.Date.ToBinary().ToString());
        MainMenuScript.totalGems += rewards[currentReward];
        MainMenuScript.Instance.RefreshGemDisplay(0);
        dailyButtonAnimators[currentReward].enabled = true;
        currentReward++;               
        PlayerPrefs.SetInt("currentReward", currentReward);       

        if (dailyGemWonEffect != null)
        {
            dailyGemWonEffect.SetActive(true);
        }

        // Invoke finds the method by its name string, so renaming DoDestuction leaves the panel
        // open without any error.
        Invoke("DoDestuction", 2.0f);
    }

    void DoDestuction ()
    {
        Destroy(gameObject);
        Destroy(dailyGemWonEffect);
    }

}
