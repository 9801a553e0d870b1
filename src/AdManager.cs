/*
 * Wraps calls into the current Android activity through Unity's JNI bridge: each static method
 * looks up the UnityPlayer class and its currentActivity, calls one named Java method, and
 * disposes both handles. In the editor every wrapper does nothing. Two static flags carry the
 * reward video state. The flow is to call CheckIfVideoAvailable, wait for isVideoAvailable to turn
 * true, then call ShowRewardVideo, which clears both flags, and then poll didFinishWatchingVideo.
 * The two instance methods take one string parameter, the shape Unity uses for messages sent to a
 * GameObject, and each only sets one flag.
 */
using UnityEngine;

public class AdManager : MonoBehaviour {

    /// <summary>
    /// Only IzAS_statusRewardVideo sets this to true, and ShowRewardVideo sets it back to false, so
    /// each availability report covers one show.
    /// </summary>
    public static bool isVideoAvailable;
    /// <summary>
    /// Only IzAS_OdgledaoVideo sets this to true. ShowRewardVideo resets it before requesting a
    /// video, so a true value belongs to the latest request.
    /// </summary>
    public static bool didFinishWatchingVideo;

    public static void ShowBanner()
    {
        // The editor has no Android activity, so the call is skipped. The same guard appears in
        // every wrapper below.
        if (!Application.isEditor)
        {
            // Both handles sit in using blocks, so they are disposed right after this single call
            // rather than cached.
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // The empty string is sent as the one argument, so the Java method must accept
                    // a single string.
                    obj_Activity.Call("ShowBanner", "");
                }
            }
        }
    }

    public static void HideBanner()
    {
        if (!Application.isEditor)
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("HideBanner", "");
                }
            }
        }
    }

    public static void CheckIfVideoAvailable()
    {
        if (!Application.isEditor)
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // This method sets no flag itself. isVideoAvailable becomes true only when
                    // IzAS_statusRewardVideo runs.
                    obj_Activity.Call("ImaLiVideoReward", "");
                }
            }
        }
    }

    /// <summary>
    /// The argument is ignored, so any call marks a reward video as available.
    /// </summary>
    public void IzAS_statusRewardVideo(string s)
    {
        isVideoAvailable = true;
    }

    public static void ShowRewardVideo()
    {
        // Both flags are cleared before the request, even in the editor, so a true value left from
        // an earlier video is not read as this one's result.
        isVideoAvailable = false;
        didFinishWatchingVideo = false;

        if (!Application.isEditor)
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("ShowRewardVide0", "");
                }
            }
        }
    }

    public static void ShowInterstitial()
    {
        if (!Application.isEditor)
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("Eclipse_Reklame", "");
                }
            }
        }
    }

    public static void FlurrySingle(string _event)
    {
        if (!Application.isEditor)
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("callFlurry_single", _event);
                }
            }
        }
    }

    public static void FlurryStackedEvent(string _eventName , string _event)
    {
        if (!Application.isEditor)
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // Name and payload are joined into one string for the single-argument Java
                    // method, so ("level", "3") is sent as "level***3".
                    obj_Activity.Call("callFlurry", _eventName+"***"+_event);
                }
            }
        }
    }

    /// <summary>
    /// The argument is ignored, so any call sets didFinishWatchingVideo.
    /// </summary>
    public void IzAS_OdgledaoVideo(string s)
    {
        didFinishWatchingVideo = true; 
    }
}
