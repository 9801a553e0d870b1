/*
 * Drives one on-screen ad slot that shows either native content (image, headline, call to action)
 * or a cross-promo icon, by switching which image object is active. A click on native content
 * reports the click through NativeADControl and swaps in a cross promo. A click on a cross promo
 * opens its package and checks for a native ad right away. DoCheckup repeats every 5 seconds while
 * rootObject stays active, until a native ad is loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class NativeADUnit : MonoBehaviour {

    public bool autoRefresh;
    public Image nativeAdTexture;
    public Text headlineContent;
    public Text callToActionContent;
	public GameObject rootObject;

	public Image crossPromoRend;


    /// <summary>
    /// Package of the promo last shown, passed to OpenApp when the promo is clicked.
    /// </summary>
    string appId;

    public void ShowAd(Sprite contentImg , string header , string callToAction)
    {
        nativeAdTexture.sprite = contentImg;
        // Keeps the ad image's proportions inside the Image's rectangle.
        nativeAdTexture.preserveAspect = true;
        headlineContent.text = header;
        callToActionContent.text = callToAction;

        crossPromoRend.gameObject.SetActive(false);
        nativeAdTexture.gameObject.SetActive(true);
        gameObject.SetActive(true);
    }

    public void ShowCrossPromoAd(CrossPromo cPromo)
    {
	 
		// With rootObject inactive nothing changes, not even the headline.
		if (!rootObject.activeSelf)
			return;
			appId = cPromo.package;
            headlineContent.text = cPromo.name;


			crossPromoRend.gameObject.SetActive(true);
			nativeAdTexture.gameObject.SetActive(false);
			crossPromoRend.sprite = cPromo.icon;
			// Cross promos always use this fixed call to action.
			callToActionContent.text = "INSTALL";
        
        gameObject.SetActive(true);
    }

    public void AdOnClick()
    {
        // An inactive promo image means native content is showing, so this branch handles a native
        // ad click.
        if (crossPromoRend.gameObject.activeSelf == false)
        {
            NativeADControl.GetNewCrossPromo(this);
            // This call also rotates promos in the main, settings and shop units.
            NativeADControl.ClickOnNativeAd();
            nativeAdTexture.gameObject.SetActive(false);
            crossPromoRend.gameObject.SetActive(true);
            // Polling starts here only when autoRefresh is set. The promo branch checks at once
            // either way.
            if (autoRefresh)
                Invoke("DoCheckup", 5f);
            
        }
        else
        {
            Debug.Log("" + appId);
            NativeADControl.OpenApp(appId);
            NativeADControl.GetNewCrossPromo(this);
            nativeAdTexture.gameObject.SetActive(false);
            crossPromoRend.gameObject.SetActive(true);
            DoCheckup();
        }
    }

    public void AdInfo()
    {
        NativeADControl.AdInfo();
    }

    public void DeactivateAd()
    {
        gameObject.SetActive(false);
        // Cancels pending checkups so a hidden unit does not swap its content later.
        CancelInvoke("DoCheckup");
    }

    void DoCheckup()
    {
        if (NativeADControl.IsNativeAdLoaded())
        {
            // Refills the unit's own components from NativeADControl's cached content.
            NativeADControl.PopulateAdOnRequest(ref nativeAdTexture, ref headlineContent, ref callToActionContent);
            nativeAdTexture.gameObject.SetActive(true);
            crossPromoRend.gameObject.SetActive(false);
        }
        else
        {
            // Polling stops once rootObject is inactive and starts again only on a later click.
            if (rootObject.activeSelf)
            {
                Invoke("DoCheckup", 5f);
            }
        }
    }

}
