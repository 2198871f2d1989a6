/*
 * Sets up Unity IAP with four non-consumable product ids, starts one purchase at a time by index,
 * and reacts to store callbacks. Awake builds the store configuration and receipt validator and
 * calls UnityPurchasing.Initialize. OnInitialized then stores the controller and Apple extensions
 * that PurchaseProductIndex and RestorePurchased rely on. m_PurchaseInProgress is set when a
 * purchase starts and cleared by ProcessPurchase or OnPurchaseFailed. A validated purchase is
 * matched back to its position in productIds and shows the thanks popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class IAPManager : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Assigned in Start, not Awake, so callers such as PurchaseButton reach it only after this
	/// object's Start has run.
	/// </summary>
	public static IAPManager instance;
	List<string> productIds = new List<string>(){
		"com.sytetro.gleam.price_1",
		"com.sytetro.gleam.price_2",
		"com.sytetro.gleam.price_3",
		"com.sytetro.gleam.price_4",
	};
	/// <summary>
	/// Four display strings, listed in the same order as productIds.
	/// </summary>
	public static string[] prices = new string[] { "1.99$", "2.99$", "4.99$", "9.99$" };

	// Unity IAP objects 
	private IStoreController m_Controller;
	private IAppleExtensions m_AppleExtensions;
	private int m_SelectedItemIndex = -1;
	/// <summary>
	/// Blocks a second InitiatePurchase until the store reports success or failure.
	/// </summary>
	private bool m_PurchaseInProgress;
	private UnityEngine.UI.Selectable m_InteractableSelectable;
	private CrossPlatformValidator validator;

    void Start()
    {
        DontDestroyOnLoad(gameObject);

        instance = this;
    }
    /// <summary>
    /// Shows the same thanks popup whichever product index is passed.
    /// </summary>
    public void OnPurchaseSuccess(int index)
    {
        PurchasePopup.Instance.ShowThanks();
    }

    /// <summary>
    /// Looks the product up by position in the controller's product list and sends it to the store;
    /// calls made while a purchase is pending return at once.
    /// </summary>
    public void PurchaseProductIndex(int index)
    {
        if (m_PurchaseInProgress)
        {
            return;
        }

        Debug.Log(m_Controller);
        Debug.Log(m_Controller.products);
        Debug.Log(m_Controller.products.all);

        m_Controller.InitiatePurchase(m_Controller.products.all[index]);
		m_PurchaseInProgress = true;
	}

	public void RestorePurchased()
	{
		// Uses the Apple extension captured in OnInitialized; the callback only logs.
		m_AppleExtensions.RestoreTransactions (OnTransactionsRestored);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_Controller = controller;
        Debug.Log("init " + m_Controller);
		m_AppleExtensions = extensions.GetExtension<IAppleExtensions> ();
		m_AppleExtensions.RegisterPurchaseDeferredListener (OnDeferred);

		Debug.Log ("Available items:");
		foreach (var item in controller.products.all)
		{
			if (item.availableToPurchase)
			{
				Debug.Log(string.Join(" - ",
					new[]
					{
						item.metadata.localizedTitle, 
						item.metadata.localizedDescription, 
						item.metadata.isoCurrencyCode, 
						item.metadata.localizedPrice.ToString(), 
						item.metadata.localizedPriceString
					})); 
			}
		}

		// Selection starts at the first product when the store returned any; with none it stays
		// -1.
		if (m_Controller.products.all.Length > 0) {
			m_SelectedItemIndex = 0;
		}
	}
	
	/// <summary>
	/// Called by Unity IAP for each completed purchase. Receipts are checked only on Android,
	/// iPhone and macOS; on other platforms the product is accepted as reported.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		Debug.Log ("Purchase OK: " + e.purchasedProduct.definition.id);
		Debug.Log ("Receipt: " + e.purchasedProduct.receipt);
		
		m_PurchaseInProgress = false;

		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
			try {
				var result = validator.Validate (e.purchasedProduct.receipt);
				// For informational purposes, we list the receipt(s)
				Debug.Log ("Receipt is valid. Contents:");
				foreach (IPurchaseReceipt productReceipt in result) {
					Debug.Log (productReceipt.productID);
					Debug.Log (productReceipt.purchaseDate);
					Debug.Log (productReceipt.transactionID);
					
					GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
					if (null != google) {
						Debug.Log (google.purchaseState);
						Debug.Log (google.purchaseToken);
					}
					
					AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
					if (null != apple) {
						Debug.Log (apple.originalTransactionIdentifier);
						Debug.Log (apple.cancellationDate);
						Debug.Log (apple.quantity);
					}
				}
			} catch (IAPSecurityException) {
				Debug.Log ("Invalid receipt, not unlocking content");
				// An invalid receipt is still marked Complete so the store stops redelivering it,
				// but OnPurchaseSuccess is skipped.
				return PurchaseProcessingResult.Complete;
			}
		}

        // Maps the store id back to its slot in productIds; an id not in the list gives -1 and
        // unlocks nothing.
        int index = productIds.IndexOf(e.purchasedProduct.definition.id);
        if (index != -1)
            OnPurchaseSuccess(index);
        return PurchaseProcessingResult.Complete;
    }
	
	public void OnPurchaseFailed (Product item, PurchaseFailureReason r)
	{
		Debug.Log ("Purchase failed: " + item.definition.id);
		Debug.Log (r);
		
		m_PurchaseInProgress = false;
	}
	
	public void OnInitializeFailed (InitializationFailureReason error)
	{
		Debug.Log ("Billing failed to initialize!");
		switch (error) {
		case InitializationFailureReason.AppNotKnown:
			Debug.LogError ("Is your App correctly uploaded on the relevant publisher console?");
			break;
		case InitializationFailureReason.PurchasingUnavailable:
			Debug.Log ("Billing disabled!");
			break;
		case InitializationFailureReason.NoProductsAvailable:
			Debug.Log ("No products available for purchase!");
			break;
		}
	}
	public void Awake()
	{
		StandardPurchasingModule module = StandardPurchasingModule.Instance();
		module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
		// Fake-store purchases show the standard-user dialog, and the Microsoft store is switched
		// to mock billing.
		builder.Configure<IMicrosoftConfiguration> ().useMockBillingSystem = true;

		builder.Configure<IGooglePlayConfiguration>()
			.SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

		// Each id is registered as non-consumable under the same string for both the Apple and
		// Google stores.
		foreach(var item in productIds)
			builder.AddProduct(item, ProductType.NonConsumable, new IDs() {
				{ item, AppleAppStore.Name },
				{ item, GooglePlay.Name },
			});

		// ProcessPurchase needs this validator, so it is built before Initialize starts delivering
		// purchases.
		validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
		
		// Now we're ready to initialize Unity IAP.
		UnityPurchasing.Initialize(this, builder);
	}

	private void OnTransactionsRestored (bool success)
	{
		Debug.Log ("Transactions restored.");
	}
	
	private void OnDeferred (Product item)
	{
		Debug.Log ("Purchase deferred: " + item.definition.id);
	}

}
