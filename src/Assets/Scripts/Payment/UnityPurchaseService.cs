/*
 * Sells and restores non-consumable unlocks through Unity IAP. Initialize picks the full-game
 * product variant by device model, registers three products, and starts UnityPurchasing.
 * UnityPurchasing later calls OnInitialized with the controller that the other methods depend on.
 * Purchase keeps the caller's callbacks in shared fields, which OnPurchaseFailed consumes and
 * clears. Granting goes through GiveProduct, which maps the alternate full-game id back to
 * fullGameId. Receipts already on the store unlock their content and are saved at startup.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;
using MATWP8;

public class UnityPurchaseService : PurchaseService, IStoreListener
{
	/// <summary>
	/// The alternate full-game product, bought instead of fullGameId when the device model matches
	/// one of _sonyKeywords.
	/// </summary>
	public const string sonyId = "com.drawastickmanepic2.fullgamesony";
	
	private static bool _isSony;
	public static bool isSony
	{
		get { return _isSony; }
	}

	/// <summary>
	/// These are matched as substrings of the lower-cased device model, so entries must be lower
	/// case; for example, any model containing "xperia" sets _isSony.
	/// </summary>
	private string[] _sonyKeywords = new string[] { "sony", "xperia", "bravia", "ericcson", "c5503", "c661", "st21i", "st23i", "st26i", "sgp312" };

	private IStoreController _controller;
	private IExtensionProvider _extensions;

	public UnityPurchaseService() : base()
	{
		
	}

	public override void Initialize()
	{
		var model = SystemInfo.deviceModel.ToLowerInvariant();
		// The loop stops at the first match; with no match, _isSony keeps the false result of the
		// last comparison.
		for (int i = 0; i < _sonyKeywords.Length; i++)
		{
			_isSony = model.Contains(_sonyKeywords[i]);
			if (_isSony)
				break;
		}
		
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		// Both full-game variants are mapped only for GooglePlay, while drawnBelowId is mapped for
		// GooglePlay and AppleAppStore.
		builder.AddProduct(fullGameId, ProductType.NonConsumable, 
		                   new IDs {
						{ "com.drawastickmanepic2.fullgame", "GooglePlay" }
		}
		);
		builder.AddProduct(sonyId, ProductType.NonConsumable,
		                   new IDs {
						{ "com.drawastickmanepic2.fullgamesony", "GooglePlay" }
		}
		);
		builder.AddProduct(drawnBelowId, ProductType.NonConsumable,
		                   new IDs {
			{ "com.drawastickmanepic2.drawnbelow", "GooglePlay" },
			{ "com.drawastickmanepic2.drawnbelow", "AppleAppStore" }
		}
		);
		UnityPurchasing.Initialize(this, builder);
	}
	
	/// <summary>
	/// Keeps the controller and extensions, then applies existing receipts. Either full-game id
	/// unlocks the full game and drawnBelowId unlocks that content. Each unlock is saved
	/// immediately and refreshes its screen if one exists.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		_controller = controller;
		_extensions = extensions;
		foreach (Product p in _controller.products.all)
		{
			if (p != null && p.hasReceipt)
			{
				Debug.Log("OnInitialized, receipt found for: " + p.transactionID);
				if (p.definition.id == fullGameId || p.definition.id == sonyId)
				{
					SaveGameManager.instance.purchaseData.fullGameUnlocked = true;
					SaveGameManager.instance.SavePurchaseData();

					if (UIPurchaseScreen.instance)
						UIPurchaseScreen.instance.CorrectUI();
				}
				if (p.definition.id == drawnBelowId)
				{
					SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked = true;
					SaveGameManager.instance.SavePurchaseData();

					if (TitleScreenManager.instance)
						TitleScreenManager.instance.StartCoroutine(TitleScreenManager.instance.RefreshUI());
				}
			}
		}
	}
	
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed: " + error);
	}

	public override IStoreController GetController()
	{
		return _controller;
	}

	/// <summary>
	/// The error callback fires at most once, because both stored callbacks are cleared afterwards
	/// and a later result cannot reuse them.
	/// </summary>
	public void OnPurchaseFailed(Product i, PurchaseFailureReason p) {
		Debug.Log("OnPurchaseFailed: " + p);
		if (_errorCallback != null)
		{
			_errorCallback(new Exception("OnPurchaseFailed: " + p));
			_errorCallback = null;
			_successCallback = null;
		}
	}
	
	/// <summary>
	/// The item is granted before analytics records it. Returning Complete tells Unity IAP that
	/// nothing remains pending for this purchase.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		Debug.Log("ProcessPurchase: " + e.purchasedProduct.definition.id);		
		GiveProduct(e.purchasedProduct.definition.id);
		UnityEngine.Analytics.Analytics.Transaction(e.purchasedProduct.definition.id, e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode);
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// Callbacks are stored before any lookup. On a matched device, a request for fullGameId buys
	/// the sonyId product instead. Without a controller and while signed out, sign-in starts with
	/// Initialize as its continuation and neither callback runs yet.
	/// </summary>
	public override void Purchase(string itemID, Action successCallback, Action<Exception> errorCallback)
	{
		_successCallback = successCallback;
		_errorCallback = errorCallback;
		
		if (_controller != null)
		{
			Product product;
			if (itemID == fullGameId)
			{
				if (_isSony)
				{					
					product = _controller.products.WithID(sonyId);
				}
				else
				{
					product = _controller.products.WithID(fullGameId);
				}
			}
			else
			{
				product = _controller.products.WithID(itemID);
			}
			// An unknown or unavailable product reports an error right away.
			if (product != null && product.availableToPurchase)
			{
				// An existing receipt grants the product directly instead of opening a new store
				// transaction.
				if (product.hasReceipt)
				{
					UnityEngine.Analytics.Analytics.Transaction(fullGameId, product.metadata.localizedPrice, product.metadata.isoCurrencyCode);
					Debug.Log("Purchase: product already has receipt");
					GiveProduct(product.definition.id);
				}
				else
				{
					_controller.InitiatePurchase(product);
				}
			}
			else
			{
				errorCallback(new Exception("Product not found!"));
			}
		}
		else if (!AchievementService.instance.isLoggedIn)
		{
			AchievementService.instance.SignIn(Initialize);
			NGUIWhy.instance.WaitForLogin();
		}
		else
		{
			errorCallback(new Exception("Purchase: Purchasing not initialized!"));
		}
	}

	/// <summary>
	/// Restoring runs only on Apple platforms with the store initialized; otherwise the error
	/// callback, if any, receives the reason.
	/// </summary>
	public override void RestorePurchases(Action successCallback, Action<Exception> errorCallback)
	{
		// If Purchasing has not yet been set up ...
		if (_controller == null || _extensions == null)
		{
			if (errorCallback != null)
				errorCallback(new Exception("RestorePurchases FAIL. Not initialized."));
			return;
		}
		
		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			// ... begin restoring purchases
			Debug.Log("RestorePurchases started ...");
			
			// Fetch the Apple store-specific subsystem.
			var apple = _extensions.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. 
			apple.RestoreTransactions((result) => {
				// On success, only the drawnBelowId receipt is checked and saved here, before the
				// success callback runs.
				if (result)
				{
					Product product = _controller.products.WithID(drawnBelowId);
					if (product != null && product.hasReceipt)
					{
						SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked = true;
						SaveGameManager.instance.SavePurchaseData();
					}

					if (successCallback != null)
						successCallback();
				}
				else
				{
					if (errorCallback != null)
						errorCallback(new Exception("RestorePurchases returned false"));
				}

				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			// We are not running on an Apple device. No work is necessary to restore purchases.
			if (errorCallback != null)
				errorCallback(new Exception("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform));
		}
	}

	/// <summary>
	/// Maps sonyId to fullGameId, so the base class sees a single id for the full game.
	/// </summary>
	public override void GiveProduct(string itemID)
	{
		if (itemID == sonyId)
			itemID = fullGameId;
		base.GiveProduct(itemID);
	}

	/// <summary>
	/// Returns the store's localized price string, or null before initialization. On a matched
	/// device, the full-game price comes from sonyId.
	/// </summary>
	public override string GetPrice(string itemID)
	{
		if (_controller != null)
		{
			if (_isSony && itemID == fullGameId)
				return _controller.products.WithID(sonyId).metadata.localizedPriceString;
			else
				return _controller.products.WithID(itemID).metadata.localizedPriceString;
		}
		return null;
	}
}
