/*
 * Keeps one persistent AudioManager that owns three sources. musicAsrc plays per-location
 * background clips. effectsAsrc plays one-shot clicks, swipes and page flips. ringingAsrc plays
 * phone, bell and knock clips, and each new one replaces the last. isAudioOn starts false, so most
 * Play methods do nothing until EnableAudio runs, and MuteAudio turns it off again. Each
 * background method assigns its clip only when a different clip is loaded and starts playback only
 * when the source is idle. The changeroom pair saves the current clip and then restores it.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

    /// <summary>
    /// Set by the first Awake, so other components reach the manager through this field.
    /// </summary>
    public static AudioManager Instance;

    public AudioSource musicAsrc;
    public AudioSource effectsAsrc;
    public AudioSource ringingAsrc;

    public AudioClip clickSound;

    public AudioClip changeroomSwipeSound;
    public AudioClip textClickSound;

    [Header("BgMusic")]
    public AudioClip mainMenuAudio;
    public AudioClip broomSound;
    public AudioClip cafeeSound;
    public AudioClip classroomSound;
    public AudioClip classroom1Sound;
    public AudioClip innaHouseSound;
    public AudioClip iroomSound;
    public AudioClip lRoomSound;
    public AudioClip schoolSound;
    public AudioClip school1Sound;
    public AudioClip smallSound;
    public AudioClip tbedroomSound;
    public AudioClip wayschoolSound;
    public AudioClip nightSound;
    public AudioClip partySound;
    public AudioClip changeroomBgMusic;

    [Header("Phone Effects")]
    public AudioClip outgoingSound;
    public AudioClip ringingSound;
    public AudioClip schoolRingSound;
    public AudioClip knockingSound;

    /// <summary>
    /// Defaults to false, so until EnableAudio is called every gated Play method returns early.
    /// </summary>
    bool isAudioOn;

    [Header("BookEffects")]
    public AudioClip[] flipSnds;

    /// <summary>
    /// Holds the clip that was playing when PlayChangeroomBgMusic switched tracks, so
    /// StopChangeroomBgMusic can put it back.
    /// </summary>
    AudioClip musicBeforeChangeroom;

    void Awake()
    {
        // The first instance claims Instance. A later copy destroys its own GameObject, so a scene
        // that carries its own AudioManager keeps the original one and its playing music.
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    public void MuteAudio()
    {
        // Music is stopped rather than muted, so EnableAudio's Play restarts the current clip from
        // its beginning.
        musicAsrc.Stop();
        // Effects are only muted. PlayPageFlipSounds does not read isAudioOn, so it still plays
        // here, on a muted source.
        effectsAsrc.mute = true;
        isAudioOn = false;
        ringingAsrc.Stop();
        ringingAsrc.mute = true;
    }

    public void EnableAudio()
    {
        effectsAsrc.mute = false;
        ringingAsrc.mute = false;
        // This replays whatever clip the music source holds. Play*BGMusic calls made while audio
        // was off changed nothing, so this is the clip from before MuteAudio. If no clip was ever
        // set, there is nothing to play until a Play*BGMusic call assigns one.
        musicAsrc.Play();
        isAudioOn = true;
    }

    public void PlayPageFlipSounds()
    {
        // The int overload of Random.Range excludes the upper bound, so with 4 clips it picks
        // index 0 to 3. An empty flipSnds gives index 0 and the lookup throws.
        effectsAsrc.PlayOneShot(flipSnds[Random.Range(0, flipSnds.Length)]);
    }

    public void PlayMainMenuMusic()
    {
        // The same pattern runs in every Play*BGMusic method below: with audio off the call is
        // dropped and the requested clip is not remembered.
        if (!isAudioOn)
            return;

        // Comparing clips first makes a repeat call for the current location a no-op, so its music
        // is not interrupted.
        if (musicAsrc.clip != mainMenuAudio)
        {
            musicAsrc.clip = mainMenuAudio;
            if(!musicAsrc.isPlaying)
            musicAsrc.Play();
        }
    }
    public void PlayBRoomBGMusic()
    {
        if (!isAudioOn)
            return;

        if (musicAsrc.clip != broomSound)
        {
            musicAsrc.clip = broomSound;
            if (!musicAsrc.isPlaying)
                musicAsrc.Play();
        }
    }
    public void PlayCaffeeBGMusic()
    {
        if (!isAudioOn)
            return;

        if (musicAsrc.clip != cafeeSound)
        {
            musicAsrc.clip = cafeeSound;
            if (!musicAsrc.isPlaying)
                musicAsrc.Play();
        }
    }
    public void PlayClassroomBGMusic()
    {
        if (!isAudioOn)
            return;

        if (musicAsrc.clip != classroomSound)
        {
            musicAsrc.clip = classroomSound;
            if (!musicAsrc.isPlaying)
                musicAsrc.Play();
        }
    }

    public void PlayClassroom1BGMusic()
    {
        if (!isAudioOn)
            return;

        if (musicAsrc.clip != classroom1Sound)
        {
            musicAsrc.clip = classroom1Sound;
            if (!musicAsrc.isPlaying)
                musicAsrc.Play();
        }
    }
    public void PlayInnaHouseBGMusic()
    {
        if (!isAudioOn)
            return;

        if (musicAsrc.clip != innaHouseSound)
        {
            musicAsrc.clip = innaHouseSound;
            if (!musicAsrc.isPlaying)
                musicAsrc.Play();
        }
    }
    public void PlayIRoomBGMusic()
    {
        if (!isAudioOn)
            return;

        if (musicAsrc.clip != iroomSound)
        {
            musicAsrc.clip = iroomSound;
            if (!musicAsrc.isPlaying)
                musicAsrc.Play();
        }
    }
    public void PlayLRoomBGMusic()
    {
        if (!isAudioOn)
            return;

        if (musicAsrc.clip != lRoomSound)
        {
            musicAsrc.clip = lRoomSound;
            if (!musicAsrc.isPlaying)
                musicAsrc.Play();
        }
    }
    public void PlaySchoolBGMusic()
    {
        if (!isAudioOn)
            return;

        if (musicAsrc.clip != schoolSound)
        {
            musicAsrc.clip = schoolSound;
            if (!musicAsrc.isPlaying)
                musicAsrc.Play();
        }
    }
    public void PlayCSchool1BGMusic()
    {
        if (!isAudioOn)
            return;

        if (musicAsrc.clip != school1Sound)
        {
            musicAsrc.clip = school1Sound;
            if (!musicAsrc.isPlaying)
                musicAsrc.Play();
        }
    }
    public void PlaySMallBGMusic()
    {
        if (!isAudioOn)
            return;

        if (musicAsrc.clip != smallSound)
        {
            musicAsrc.clip = smallSound;
            if (!musicAsrc.isPlaying)
                musicAsrc.Play();
        }
    }
    public void PlayTBedroomBGMusic()
    {
        if (!isAudioOn)
            return;

        if (musicAsrc.clip != tbedroomSound)
        {
            musicAsrc.clip = tbedroomSound;
            if (!musicAsrc.isPlaying)
                musicAsrc.Play();
        }
    }
    public void PlayWayschoolBGMusic()
    {
        if (!isAudioOn)
            return;

        if (musicAsrc.clip != wayschoolSound)
        {
            musicAsrc.clip = wayschoolSound;
            if (!musicAsrc.isPlaying)
                musicAsrc.Play();
        }
    }
    public void PlayNightBGMusic()
    {
        if (!isAudioOn)
            return;

        if (musicAsrc.clip != nightSound)
        {
            musicAsrc.clip = nightSound;
            if (!musicAsrc.isPlaying)
                musicAsrc.Play();
        }
    }
    public void PlayPartyBGMusic()
    {
        if (!isAudioOn)
            return;

        if (musicAsrc.clip != partySound)
        {
            musicAsrc.clip = partySound;
            if (!musicAsrc.isPlaying)
                musicAsrc.Play();
        }
    }
    public void PlayRingingSound()
    {
        if (!isAudioOn)
            return;

        // All phone and door sounds share this source, so starting one replaces any that is still
        // playing, and Play restarts it from the start.
        ringingAsrc.clip = ringingSound;
        ringingAsrc.Play();
    }
    public void PlayOutgoingSound()
    {
        if (!isAudioOn)
            return;

        ringingAsrc.clip = outgoingSound;
        ringingAsrc.Play();
    }

    public void PlaySchoolRingSound()
    {
        if (!isAudioOn)
            return;

        ringingAsrc.clip = schoolRingSound;
        ringingAsrc.Play();
    }
    public void PlayKnockingSound()
    {
        if (!isAudioOn)
            return;

        ringingAsrc.clip = knockingSound;
        ringingAsrc.Play();
    }

    /// <summary>
    /// Not gated by isAudioOn, so the ringing source can be stopped in any state.
    /// </summary>
    public void StopRinging()
    {
        ringingAsrc.Stop();
    }

    public void PlayClickSound()
    {
        if (!isAudioOn)
            return;

        effectsAsrc.PlayOneShot(clickSound);
    }

    public void PlayChangeroomBgMusic()
    {
        if (!isAudioOn)
            return;

        // The current clip is saved only when switching. A second call while the changeroom track
        // plays therefore does not overwrite the saved clip with the changeroom clip itself.
        if (musicAsrc.clip != changeroomBgMusic)
        {
            musicBeforeChangeroom = musicAsrc.clip;
            musicAsrc.clip = changeroomBgMusic;
            if (!musicAsrc.isPlaying)
                musicAsrc.Play();
        } 
    }

    public void StopChangeroomBgMusic()
    {
        if (!isAudioOn)
            return;

        // Restores the clip saved on entry. Example: main menu music, then PlayChangeroomBgMusic,
        // then this call gives main menu music again. If PlayChangeroomBgMusic never switched, the
        // saved value may be null or a clip from an earlier visit.
        if (musicAsrc.clip != musicBeforeChangeroom)
        {
            musicAsrc.clip = musicBeforeChangeroom;
            if (!musicAsrc.isPlaying)
                musicAsrc.Play();
        }
    }

    public void PlayChangeSwipeSound()
    {
        if (!isAudioOn)
            return;

        effectsAsrc.PlayOneShot(changeroomSwipeSound);
    }

    public void PlayTextClickSound()
    {
        if (!isAudioOn)
            return;

        effectsAsrc.PlayOneShot(textClickSound);
    }
}
