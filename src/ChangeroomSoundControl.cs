/*
 * Plays changeroom music while this object is enabled and restores the previous track on disable.
 */
using UnityEngine;

public class ChangeroomSoundControl : MonoBehaviour {

    private void OnEnable()
    {
        AudioManager.Instance.PlayChangeroomBgMusic();
    }

    private void OnDisable()
    {
        AudioManager.Instance.StopChangeroomBgMusic();
    }
}
