using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;

/// <summary>
/// Persistent purchasing listener. The store controller and callback target are static, so every
/// instance and every scene share one purchasing session.
/// </summary>
public class PELDERIXInAppPurchases : MonoBehaviour, IStoreListener
{
    static IStoreController m_StoreController;          // The Unity Purchasing system.
    static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public List<SKU> SKUS;


    public static PELDERIXInAppPurchases instance;

    /// <summary>
    /// Holds the context passed most recently to PurchaseItem or restorePurchases. Results always
    /// go to that caller. It stays null when the context does not implement IGSSInAppPurchases.
    /// </summary>
    private static IGSSInAppPurchases callbackObj;

    public static void log(string msg)
    {
        Debug.Log(msg);
    }

    /// <summary>
    /// The first instance is kept across scene loads. Later copies remove their GameObject.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        // The controller is static, so returning to a scene with this component does not start a
        // second initialization.
        if (m_StoreController == null)
        {
            log("Initin IAP");
            InitializePurchasing();
            log("Init IAP Done");
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Only Consumable and NonConsumable entries are registered. IDs must match the store's
        // product IDs exactly.
        foreach (SKU sku in SKUS)
        {
            if (sku.productType == ProductType.Consumable)
            {
                builder.AddProduct(sku.ID, UnityEngine.Purchasing.ProductType.Consumable);
            }
            else if (sku.productType == ProductType.NonConsumable)
            {
                builder.AddProduct(sku.ID, UnityEngine.Purchasing.ProductType.NonConsumable);
            }
        }

        // Initialization is asynchronous and ends in OnInitialized or OnInitializeFailed. Until
        // then, BuyProductID and restorePurchases only log.
        UnityPurchasing.Initialize(this, builder);

        Debug.Log("SKU List Size::" + SKUS.Count);
    }

    private static bool IsInitialized()
    {
        // Both references are assigned together in OnInitialized.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public static void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public static void PurchaseItem(string sku, MonoBehaviour context)
    {
        // Buy the product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        if (context != null)
        {
            // The cast gives null for a context that does not implement IGSSInAppPurchases. The
            // purchase still starts, but its result is only logged.
            callbackObj = context as IGSSInAppPurchases;
            BuyProductID(sku);
        }
    }

    public static void restorePurchases(MonoBehaviour context)
    {
        if (context != null)
        {
            // The callback target is replaced before the initialization check, so it changes even
            // when the restore stops early.
            callbackObj = context as IGSSInAppPurchases;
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
                apple.RestoreTransactions((result) =>
                {
                    // Each restored product arrives separately through ProcessPurchase and is
                    // reported to callbackObj.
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
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A product has been purchased and a listener is registered.
        if (callbackObj != null)
        {
            callbackObj.PurchaseSuccessful(args.purchasedProduct.definition.id);
            Debug.Log("InAppPurchases::callbackObj.PurchaseSuccessful");
        }
        // Otherwise no listener is registered for this purchase.
        else
        {
            // This branch means no listener was registered, not that the product ID was unknown.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, and when that save is delayed.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        if (callbackObj != null)
        {
            // Only the product ID is passed on. The failure reason appears in the log alone.
            callbackObj.PurchaseFailed(product.definition.id);
        }

        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    /// <summary>
    /// Reports the fixed ID "restored" whether success is true or false.
    /// </summary>
    public void onRestoreTransactionsFinished(bool success)
    {
        if (callbackObj != null)
        {
            callbackObj.PurchaseSuccessful("restored");
            Debug.Log("InAppPurchases::callbackObj.PurchaseSuccessful");
        }
    }
}

[System.Serializable]
public class SKU
{
    /// <summary>
    /// Must equal the product ID configured in the store.
    /// </summary>
    public string ID;

    /// <summary>
    /// Types other than Consumable and NonConsumable are skipped when purchasing is initialized.
    /// </summary>
    public ProductType productType;
   
}
