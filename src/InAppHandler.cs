using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;


public class InAppHandler : MonoBehaviour, IStoreListener
{
    //==========================================================================================
    // CALLBACKS
    //==========================================================================================
    public static Delegates.Simple callbackInit;
    public static Delegates.Simple callbackInitFail;
    public static Delegates.Simple callbackProductInfo;
    static Delegates.OneParam callbackPurchase;

	public static Delegates.Simple eventsInit;
    //==========================================================================================
    // DATA
    //==========================================================================================
    static IStoreController _storeController;          // The Unity Purchasing system
    static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems
    public static string _prodBaseAndroid = "br.com.norvaro.findstuff.";
	public static string _prodBaseIOS     = "br.com.norvaro.findstuff.";

    public static string[] prodIds = { "objects", "food", "animals","fun","countries","science", "2packs", "3packs","4packs", "5packs", "noads" };
	public static string[] consumableProdIds = {"coins01","coins02","coins03","coins04","coins05"};
    


    //==========================================================================================
    // INSTANCE
    //==========================================================================================
    static InAppHandler instance;

    //==========================================================================================
    // Instance Property
    //==========================================================================================
    public static InAppHandler Instance
    {
        get
        {
            if (instance == null)
            {
                Debug.LogError("InAPPHandler Object Does Not Exist in the scene");
            }
            return instance;
        }
    }

    //==========================================================================================
    // info de produtos
    //==========================================================================================
    public static List<Product> _listPackInfos;

    //==========================================================================================
    // Awake
    //==========================================================================================
    void Awake()
    {
        instance = this;
    }
    //==========================================================================================
    // Start
    //==========================================================================================
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }

	//==========================================================================================
	// Resetar Produtos -> OBSERVAÇÂO: Fecha o App -> Abrir para aplicar corretamente
	//==========================================================================================
	public static void SetResetIAP ()
	{
		PlayerPrefs.SetInt("IAP-Reset",1);
		PlayerPrefs.Save();

		Debug.LogWarning ("App will be closed, reopen to reset transactions" );
		Application.Quit ();

	}

    //==========================================================================================
    // OnStartIAP
    //==========================================================================================
    public static void onStartIAP(Delegates.Simple p_callbackSucess = null , Delegates.Simple p_callbackFail = null)
    {
        if (IsInitialized())
        {
            return;
        }
        if (p_callbackSucess != null) { callbackInit = p_callbackSucess; }
        if (p_callbackFail != null) { callbackInitFail = p_callbackFail; }

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		//initial products
		bool res = PlayerPrefs.GetInt("IAP-Reset",0) == 0 ? false : true;

		for (int i =0 ; i < prodIds.Length;i++)
		{
			string append = string.Empty;
			IDs ids = new IDs { {_prodBaseAndroid+prodIds[i], GooglePlay.Name}, {_prodBaseIOS+prodIds[i], AppleAppStore.Name}, };

			ProductType productType = res == true ? ProductType.Consumable : ProductType.NonConsumable;

			builder.AddProduct(append+prodIds[i], productType,ids);
		}

		for (int i =0 ; i < consumableProdIds.Length;i++)
		{
			string append = string.Empty;
			IDs ids = new IDs { {_prodBaseAndroid+consumableProdIds[i], GooglePlay.Name}, {_prodBaseIOS+consumableProdIds[i], AppleAppStore.Name}, };
			
			ProductType productType = ProductType.Consumable;
			
			builder.AddProduct(append+consumableProdIds[i], productType,ids);
		}
		UnityPurchasing.Initialize (Instance, builder);
    }
    //==========================================================================================
    // InPurchasingInitialized
    //==========================================================================================
    static bool IsInitialized()
    {
        return _storeController != null && m_StoreExtensionProvider != null;
    }
    //==========================================================================================
    // Purchase
    //==========================================================================================
    public static void onPurchase(string productId, Delegates.OneParam p_callback)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = _storeController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold .. 
            if (product != null && product.availableToPurchase)
            {
                callbackPurchase = p_callback;
                _storeController.InitiatePurchase(product);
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
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
            Debug.Log("BuyProductID FAIL. Not initialized. Initializing");
            onStartIAP();
        }
    }
    //==========================================================================================
    // OnRestoreTransactions
    //==========================================================================================
    public static void OnRestoreTransactions(Delegates.OneParam p_callback)
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        Debug.Log("OnRestoreTransactions");
        callbackPurchase = p_callback;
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
    //==========================================================================================
    // OnInitializeFailed
    //==========================================================================================
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed \n" + error.ToString());
        if (callbackInitFail != null) { callbackInitFail(); }
    }
    //==========================================================================================
    // OnInitialized
    //==========================================================================================
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Overall Purchasing system, configured with products for this application.
        _storeController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        _listPackInfos = new List<Product>();
        foreach (var product in controller.products.all)
        {
            _listPackInfos.Add(product);
        }
		if (PlayerPrefs.GetInt("IAP-Reset",0) == 1)
		{
			
			PlayerPrefs.DeleteAll();
			Debug.LogWarning ("App will be closed, reopen to see transactions restored");

			Application.Quit ();
			 		
		}
       if (callbackInit != null) { callbackInit(); }

		if (eventsInit!= null) { Debug.Log ("chamando eventos"); eventsInit.Invoke(); }

    }

    //==========================================================================================
    // OnPurchaseFailed
    //==========================================================================================
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Debug.Log(p.ToString());
    }

    //==========================================================================================
    // ProcessPurchase
    //==========================================================================================
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Purchased! - " + e.purchasedProduct.definition.id);

        if (callbackPurchase != null) { callbackPurchase(e.purchasedProduct.definition.id); }

        return PurchaseProcessingResult.Complete;
    }

}
