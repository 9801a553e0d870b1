/*
 * Connects the game to Unity IAP for five consumable gem packs. Awake starts initialization once,
 * registering each general product ID together with its Google Play ID. The store answers
 * asynchronously through OnInitialized, which keeps the controller and extension provider in
 * static fields that every other method checks. The static Buy methods hand a product to the
 * controller, and ProcessPurchase maps the bought ID to its gem amount, asks MainMenuScript for
 * the popup and display refresh, and marks the transaction complete. OsveziCene copies localized
 * prices into public static fields for the shop labels.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set only when still null, so the first Purchaser to wake keeps the reference.
    /// </summary>
    public static Purchaser Instance;

    // Product identifiers for all products capable of being purchased: 
    // general identifiers for use with Purchasing, and their Google Play specific 
    // counterparts, mapped in AddProduct below.

    static string kProductIDConsumable_1 = "art_1"; 
    /// <summary>
    /// Gem count passed to ShowGemsBoughtPopup when this pack is processed; packs 2 to 5 follow the
    /// same pattern with 45, 80, 125 and 250.
    /// </summary>
    static int kProduct_1_boughtAmount = 25;
    /// <summary>
    /// Registered as the Google Play ID in InitializePurchasing; everywhere else the code uses the
    /// general ID above.
    /// </summary>
    static string kProductNameGooglePlayConsumable_1 = "storyd_004_id_1";

    static string kProductIDConsumable_2 = "art_2";
    static int kProduct_2_boughtAmount = 45;
    static string kProductNameGooglePlayConsumable_2 = "storyd_004_id_2";

    static string kProductIDConsumable_3 = "art_3";
    static int kProduct_3_boughtAmount = 80;
    static string kProductNameGooglePlayConsumable_3 = "storyd_004_id_3";

    static string kProductIDConsumable_4 = "art_4";
    static int kProduct_4_boughtAmount = 125;
    static string kProductNameGooglePlayConsumable_4 = "storyd_004_id_4";

    static string kProductIDConsumable_5 = "art_5";
    static int kProduct_5_boughtAmount = 250;
    static string kProductNameGooglePlayConsumable_5 = "storyd_004_id_5";





    /// <summary>
    /// These stay empty until OsveziCene has run after a successful initialization.
    /// </summary>
    public static string kProductIDConsumable_localPrice_1 = string.Empty;
    public static string kProductIDConsumable_localPrice_2 = string.Empty;
    public static string kProductIDConsumable_localPrice_3 = string.Empty;
    public static string kProductIDConsumable_localPrice_4 = string.Empty;
    public static string kProductIDConsumable_localPrice_5 = string.Empty;



    /// <summary>
    /// Static, so the connection outlives any single Purchaser, and Awake skips initialization once
    /// it is set.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.



    public void Awake ()
	{
        if (Instance == null)
        {
            Instance = this;
        }

		// If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
	}

    /// <summary>
    /// Returns at once after a successful earlier initialization, so products are never registered
    /// twice.
    /// </summary>
    public void InitializePurchasing() 
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Each AddProduct maps a general ID to its Google Play ID, so buying and lookups use the
        // general ID on every store. A new pack needs an entry here, a Buy method and a branch in
        // ProcessPurchase.
        builder.AddProduct(kProductIDConsumable_1, ProductType.Consumable, new IDs
        {
            { kProductNameGooglePlayConsumable_1, GooglePlay.Name },
        });

        builder.AddProduct(kProductIDConsumable_2, ProductType.Consumable, new IDs
        {
            { kProductNameGooglePlayConsumable_2, GooglePlay.Name },
        });

        builder.AddProduct(kProductIDConsumable_3, ProductType.Consumable, new IDs
        {
            { kProductNameGooglePlayConsumable_3, GooglePlay.Name },
        });

        builder.AddProduct(kProductIDConsumable_4, ProductType.Consumable, new IDs
        {
            { kProductNameGooglePlayConsumable_4, GooglePlay.Name },
        });

        builder.AddProduct(kProductIDConsumable_5, ProductType.Consumable, new IDs
        {
            { kProductNameGooglePlayConsumable_5, GooglePlay.Name },
        });

        // Kick off the remainder of the set-up with an asynchrous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    public static void OsveziCene ()
    {
        // m_StoreController is null before OnInitialized, and WithID gives null for an ID it does
        // not know. This must therefore run only after initialization succeeded, with all five
        // products registered.
        kProductIDConsumable_localPrice_1 = m_StoreController.products.WithID(kProductIDConsumable_1).metadata.localizedPriceString;
        kProductIDConsumable_localPrice_2 = m_StoreController.products.WithID(kProductIDConsumable_2).metadata.localizedPriceString;
        kProductIDConsumable_localPrice_3 = m_StoreController.products.WithID(kProductIDConsumable_3).metadata.localizedPriceString;
        kProductIDConsumable_localPrice_4 = m_StoreController.products.WithID(kProductIDConsumable_4).metadata.localizedPriceString;
        kProductIDConsumable_localPrice_5 = m_StoreController.products.WithID(kProductIDConsumable_5).metadata.localizedPriceString;
    }

    private static bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }



    public static void BuyConsumable_1 ()
    {
        // Buy the consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDConsumable_1);
    }

    public static void BuyConsumable_2()
    {
        // Buy the consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDConsumable_2);
    }

    public static void BuyConsumable_3()
    {
        // Buy the consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDConsumable_3);
    }

    public static void BuyConsumable_4()
    {
        // Buy the consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDConsumable_4);
    }

    public static void BuyConsumable_5()
    {
        // Buy the consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDConsumable_5);
    }


    /// <summary>
    /// Every failure path only logs: an uninitialized store, an unknown or unavailable product and
    /// an exception all return without telling the caller. The gem total is never changed here;
    /// that waits for the ProcessPurchase callback.
    /// </summary>
    private static void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        try
        {
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    // definition.id is the general ID, not the Google Play one.
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                else {
					Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
            }
            else {
				// Reached when a buy is attempted before OnInitialized has fired, or after
				// initialization failed.
				Debug.Log("BuyProductID FAIL. Not initialized.");
			}
        }
        // Otherwise ...
        catch (Exception e)
        {
            // ... report the unexpected exception
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    //  --------------------------- IStoreListener CALLBACKS ---------------------------

    // Unity IAP's initialization function succeeded
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        // Save off the controller and extensions references for future API access to these subsystems
        m_StoreController = controller;
        // Once both fields are set, IsInitialized turns true, and buying, price refresh and
        // restore can go ahead.
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check the value of the InitializationFailureReason for an explanation.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Unity IAP calls this for each purchase it delivers, including ones replayed by
    /// RestorePurchases. It runs the branch whose general ID matches the purchased product.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // IDs are compared ordinally, so case must match the IDs registered in
        // InitializePurchasing exactly.
        if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable_1, StringComparison.Ordinal))
        {
            Debug.Log("PrimljenaProdaja1.............. adding : " + kProduct_1_boughtAmount + "diamonds");
            // Passes the pack's gem amount to MainMenuScript.Instance.ShowGemsBoughtPopup; this
            // method itself never changes the gem total.
            MainMenuScript.Instance.ShowGemsBoughtPopup(kProduct_1_boughtAmount);
            // Reports the purchase through AdManager.FlurryStackedEvent with a label for each
            // pack, Diamonds1 to Diamonds5.
            AdManager.FlurryStackedEvent("IAP", "Diamonds1");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable_2, StringComparison.Ordinal))
        {
            Debug.Log("PrimljenaProdaja2.............. adding : " + kProduct_2_boughtAmount + "diamonds");
            MainMenuScript.Instance.ShowGemsBoughtPopup(kProduct_2_boughtAmount);
            // Flurry tracking
            AdManager.FlurryStackedEvent("IAP", "Diamonds2");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable_3, StringComparison.Ordinal))
        {
            Debug.Log("PrimljenaProdaja3.............. adding : " + kProduct_3_boughtAmount + "diamonds");
            MainMenuScript.Instance.ShowGemsBoughtPopup(kProduct_3_boughtAmount);
            // Flurry tracking
            AdManager.FlurryStackedEvent("IAP", "Diamonds3");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable_4, StringComparison.Ordinal))
        {
            Debug.Log("PrimljenaProdaja4.............. adding : " + kProduct_4_boughtAmount + "diamonds");
            MainMenuScript.Instance.ShowGemsBoughtPopup(kProduct_4_boughtAmount);
            // Flurry tracking
            AdManager.FlurryStackedEvent("IAP", "Diamonds4");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable_5, StringComparison.Ordinal))
        {
            Debug.Log("PrimljenaProdaja5.............. adding : " + kProduct_5_boughtAmount + "diamonds");
            MainMenuScript.Instance.ShowGemsBoughtPopup(kProduct_5_boughtAmount);
            // Flurry tracking
            AdManager.FlurryStackedEvent("IAP", "Diamonds5");
        }
        else
        {
            // An unrecognized ID grants nothing but still goes on to the display refresh and the
            // Complete result below.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        MainMenuScript.Instance.RefreshGemDisplay(0);
        // Complete tells Unity IAP that the consumable is finished, so the store will not deliver
        // this transaction again.
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {

        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
