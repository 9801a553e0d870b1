/*
 * Connects native ads from the Android activity to several NativeADUnit displays, and falls back
 * to a rotating list of cross promos when no native ad is loaded. Awake copies inspector
 * references into static fields so the static Show and Hide methods can reach them. It also caches
 * the activity, makes sure a NativeAds folder exists, hands that path to the activity, and
 * requests the first ad only while isInited is unset. GetNativeAdContent takes a "headline*action"
 * string and then loads mainImageNativeAd.png from that folder into a cached sprite. The Show
 * methods give units that cached content when the activity reports a loaded ad, and otherwise give
 * each unit the next cross promo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class NativeADControl : MonoBehaviour {

    /// <summary>
    /// Cached in Awake outside the editor and reused by every static call. They stay null in the
    /// editor, and each use is guarded by Application.isEditor.
    /// </summary>
    static AndroidJavaClass cls_UnityPlayer;
    static AndroidJavaObject obj_Activity;
    /// <summary>
    /// Set in Awake to persistentDataPath plus "/NativeAds". FetchImage reads the ad image from
    /// here.
    /// </summary>
    string nativeAdsPath;

   /// <summary>
   /// cross promo
   /// </summary>
    public CrossPromo[] _crossPromos;
    static CrossPromo[] crossPromos;
    /// <summary>
    /// Index of the last promo returned. NextCrossPromo increments before reading, so with 3 promos
    /// the order is 1, 2, 0, 1, and index 0 comes only after a wrap.
    /// </summary>
    static int crossPromoId = 0;

    [Header("NativeAds")]
    public NativeADUnit _mainMenuAd;
    public NativeADUnit _settingsMenuAd;
    public NativeADUnit _shopMenuAd;

    /// <summary>
    /// Static copies of the inspector fields. A later Awake on another instance replaces them.
    /// </summary>
    static NativeADUnit mainMenuAd;
    static NativeADUnit settingsMenuAd;
    static NativeADUnit shopMenuAd;

    public NativeADUnit[] _bookUnits;
    static NativeADUnit[] bookUnits;



    /// <summary>
    /// Separator between headline and call to action in the content string.
    /// </summary>
    static readonly char[] splitChars = new char[] { '*' };
    static Sprite nativeAdTexture;
    static string headlineContent;
    static string callToActionContent;
    /// <summary>
    /// Static, so once set it stays true for later instances and they do not request another ad.
    /// </summary>
    static bool isInited; 

    void Awake()
    {

        mainMenuAd = _mainMenuAd;
        settingsMenuAd = _settingsMenuAd;
        shopMenuAd = _shopMenuAd;
        bookUnits = _bookUnits;

        crossPromos = _crossPromos;

        nativeAdsPath = Application.persistentDataPath + "/NativeAds";


        if (!Application.isEditor)
        {
            cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            
        }

        if (!Directory.Exists(nativeAdsPath))
        {
            Debug.Log("folderNotFound");
            // CreateDirectory returns the persistentDataPath folder's DirectoryInfo, creating it
            // if needed, and NativeAds is then created under it.
            DirectoryInfo dirInfo = Directory.CreateDirectory(Application.persistentDataPath);
            dirInfo.CreateSubdirectory("NativeAds");


        }
        else
        {
            Debug.Log("folder found");
        }

      
        // The activity learns the folder path before the first refresh request below.
        if(!Application.isEditor)
        obj_Activity.Call("SetNativeAdsPath", nativeAdsPath);
        
        if (!isInited)
        {
            isInited = true;
            RefreshAd();
        }
    }


    /// <summary>
    /// Copies the values last stored by GetNativeAdContent and FetchImage. Before any content has
    /// arrived, these are still null.
    /// </summary>
    public static void PopulateAdOnRequest(ref Image img, ref Text headline, ref Text action)
    {
        img.sprite = nativeAdTexture;
        headline.text = headlineContent;
        action.text = callToActionContent;

    }

    /// <summary>
    /// Changes only the path FetchImage uses. The activity keeps the path it was given in Awake.
    /// </summary>
    public void SetNativeAdsPath(string s)
    {
        nativeAdsPath = s;
    }

    /// <summary>
    /// Asks the activity on every call rather than caching the answer. It is always false in the
    /// editor, so every Show method uses cross promos there.
    /// </summary>
    public static bool IsNativeAdLoaded()
    {
        if (!Application.isEditor)
        {
            return obj_Activity.Call<bool>("IsNativeAdLoaded");
        }
        return false;
    }

    /// <summary>
    /// Called from the Java side with the serialized content. A missing field leaves that text
    /// empty.
    /// </summary>
    public void GetNativeAdContent(string content)
    {
        // Empty fields are kept, so "*Buy" gives an empty headline and "Buy" as the action.
        string[] contentFields = content.Split(splitChars , System.StringSplitOptions.None);
        try
        {
            // Split always returns at least one element, so this read does not throw.
            headlineContent = contentFields[0];
        }
        catch
        {
        }

        try
        {
            // With no '*' there is only one field, so the whole string becomes the headline and
            // the action is set to empty. For "a*b*c" the headline is "a", the action is "b", and
            // "c" is ignored.
            callToActionContent = contentFields[1];
        }
        catch
        {
            callToActionContent = string.Empty;
        }

        try
        {
            // The image loads after the texts are stored, so until it finishes the new texts pair
            // with the previous sprite.
            StartCoroutine(FetchImage("mainImageNativeAd"));
        }
        catch
        {
        }
    }

    IEnumerator FetchImage(string imageName)
    {
        
        WWW www = new WWW("file:///" + nativeAdsPath + "/" + imageName + ".png");
        Debug.Log("trying location :" + www.url);
        
        // Yielding the WWW suspends the coroutine until the load succeeds or fails.
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            // Pivot (0.5, 0.5) centers the sprite, and 100 pixels per unit matches Unity's default
            // import setting.
            // Each read of www.texture makes a new texture, so it is read once.
            Texture2D texture = www.texture;
            nativeAdTexture = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5F, 0.5F), 100.0F);
        }
        else
        {
            // On failure the previous sprite stays cached and is still handed out.
            Debug.Log("ERROR LOADING IMAGE");
            Debug.Log(www.error);
        }

    }
    

    public static void ClickOnNativeAd()
    {
        Debug.Log("UnityClickOnAd");
        if (!Application.isEditor)
        {
            obj_Activity.Call("prikaziNativeP");
        }
        // Each of the three menu units takes the next promo in turn, so with at least three promos
        // they show different ones. The rotation still advances for a unit whose rootObject is
        // inactive, because that unit ignores the promo only after NextCrossPromo has run.
        mainMenuAd.ShowCrossPromoAd(NextCrossPromo());
        settingsMenuAd.ShowCrossPromoAd(NextCrossPromo());
        shopMenuAd.ShowCrossPromoAd(NextCrossPromo());
    }

    public  void RefreshAd()
    {
        Debug.Log("RefreshAD");
        if (!Application.isEditor)
            obj_Activity.Call("refresh_Native_AdMob");
    }
    public void DeleteNativeAdContentFromMemory()
    {
        if (!Application.isEditor)
            obj_Activity.Call("DeleteNativeAdsContent");
    }

    public static void AdInfo()
    {
        Application.OpenURL("https://support.google.com/adsense/troubleshooter/1631343");
    }

    public static void OpenApp(string s)
    {
        if(!Application.isEditor)
        obj_Activity.Call("OpenStore", s);
    }

    public static void ShowBookAds()
    {
        if (IsNativeAdLoaded())
        {
            // In this branch every book unit gets the same native content. In the fallback below,
            // each unit takes its own next promo.
            for (int i = 0; i < bookUnits.Length; i++)
            {
                bookUnits[i].ShowAd(nativeAdTexture, headlineContent, callToActionContent);
            }
        }
        else
        {
            for (int i = 0; i < bookUnits.Length; i++)
            {
                bookUnits[i].ShowCrossPromoAd(NextCrossPromo());
            }
        }
    }

    public static void ShowMainMenuNativeAD()
    {
        if (IsNativeAdLoaded())
        {
            mainMenuAd.ShowAd(nativeAdTexture, headlineContent, callToActionContent);
        }
        else
        {
            mainMenuAd.ShowCrossPromoAd(NextCrossPromo());
        }
    }

    public static void HideMainMenuNativeAD()
    {
        // Hides the unit and cancels its pending checkups. Nothing is sent to the activity.
        mainMenuAd.DeactivateAd();
    }

    public static void ShowSettingsMenuNativeAD()
    {
        if (IsNativeAdLoaded())
        {
            settingsMenuAd.ShowAd(nativeAdTexture, headlineContent, callToActionContent);
        }
        else
        {
            settingsMenuAd.ShowCrossPromoAd(NextCrossPromo());
        }
    }

   

    public static void ShowShopMenuNativeAD()
    {
        if (IsNativeAdLoaded())
        {
            shopMenuAd.ShowAd(nativeAdTexture, headlineContent, callToActionContent);
        }
        else
        {
            shopMenuAd.ShowCrossPromoAd(NextCrossPromo());
        }
    }

    public static void HideShopNativeAD()
    {
        shopMenuAd.DeactivateAd();
    }

    public static void GetNewCrossPromo(NativeADUnit unit)
    {
        unit.ShowCrossPromoAd(NextCrossPromo());
    }

    public static CrossPromo NextCrossPromo()
    {
        crossPromoId++;
        // Wraps when the incremented index equals the length, so with 3 promos index 2 goes to 3
        // and then to 0. An empty array gives index 1 and the lookup throws.
        if(crossPromoId == crossPromos.Length)
        {
            crossPromoId = 0;
        }
        return crossPromos[crossPromoId];
    }
}
