/*
 * Backs the settings panel: it shows and toggles the persisted music setting, swaps the language
 * icon, and forwards the rate, share and more-games buttons to methods on the Android activity.
 * The PlayerPrefs int musicOn uses 0 for on and 1 for off. Since GetInt returns 0 for a missing
 * key, a fresh install starts with music on, and Start, InitDropdownSoundIcons and MusicToggle all
 * read it the same way.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class SettingsMenuScript : MonoBehaviour {
    public Sprite musicOnSprite;
    public Sprite musicOffSprite;

    public Sprite dropDownOnS;
    public Sprite dropDownOffS;
    public Image dropDownSoundRend;

    public Image musicImage;
    public GameObject languagesHolder;

    public Sprite[] lngIcons;
    public Image lngIconRend;
    /// <summary>
    /// Collapses the language list each time the panel is shown.
    /// </summary>
    private void OnEnable() {
        languagesHolder.SetActive(false);
    }

    /// <summary>
    /// Refreshes only the dropdown icon from the saved setting, leaving musicImage alone.
    /// </summary>
    public void InitDropdownSoundIcons() {
        if (PlayerPrefs.GetInt("musicOn") == 0) {
            dropDownSoundRend.sprite = dropDownOnS;
        } else {
           dropDownSoundRend.sprite = dropDownOffS;
        }
    }

    void Start() {
        if (PlayerPrefs.GetInt("musicOn") == 0) {
            Debug.Log(musicImage.gameObject.name);
            musicImage.sprite = musicOnSprite;
            dropDownSoundRend.sprite = dropDownOnS;
        } else {
            Debug.Log(musicImage.gameObject.name);
            musicImage.sprite = musicOffSprite;
            dropDownSoundRend.sprite = dropDownOffS;
        }
    }

    //toggle musci and sounds
    public void MusicToggle() {
        // Flips the saved value, then applies it to the audio manager and to both icons so they
        // match what Start would show.
        if (PlayerPrefs.GetInt("musicOn") == 0) {
            PlayerPrefs.SetInt("musicOn", 1);
            AudioManager.Instance.MuteAudio();
            dropDownSoundRend.sprite = dropDownOffS;
            musicImage.sprite = musicOffSprite;
        } else {
            PlayerPrefs.SetInt("musicOn", 0);
            AudioManager.Instance.EnableAudio();
            musicImage.sprite = musicOnSprite;
            dropDownSoundRend.sprite = dropDownOnS;
        }
    }

    /// <summary>
    /// Called by RefScript.SwapNameset with indices 0 to 8; an index past the end of lngIcons
    /// throws.
    /// </summary>
    public void SwitchLngIcon(int id) {
        lngIconRend.sprite = lngIcons[id];      
    }

    /// <summary>
    /// Skipped in the editor, where there is no Android activity. Calls the activity's Rate method
    /// with an empty string, then stores rated as 1 after that call returns.
    /// </summary>
    public void Rate() {
        if (!Application.isEditor) {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
                    obj_Activity.Call("Rate", string.Empty);
                    PlayerPrefs.SetInt("rated", 1);
                }
            }
        }
    }

    public void Share() {
        if (!Application.isEditor) {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
                    obj_Activity.Call("Share", string.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Opens the fixed privacy policy page through Application.OpenURL.
    /// </summary>
    public void OpenPrivacyPolicy() {
        Application.OpenURL("https://sites.google.com/view/bramedor/privacy-policy");
    }

    /// <summary>
    /// Same editor check and activity call pattern as Rate and Share, invoking the activity's More
    /// method.
    /// </summary>
    public void MoreGames() {
        if (!Application.isEditor) {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
                    obj_Activity.Call("More", string.Empty);
                }
            }
        }
    }

}
