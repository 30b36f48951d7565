/*
 * Grants in-app products and reports their prices, using one shared instance chosen per platform.
 * The base class, used on Windows editor and player and on any unmatched platform, grants
 * purchases with no store involved. Purchase stores the callbacks. GiveProduct then records the
 * unlock in SaveGameManager, saves, and calls and clears the success callback.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;
using System.Diagnostics;

public class PurchaseService{
	
	public const string fullGameId = "fullgame";

	public const string drawnBelowId = "drawnbelow";
	
	public static readonly PurchaseService instance;

	public delegate void OnPurchaseSuccess ();
	public OnPurchaseSuccess onFullGamePurchased;

	protected Action _successCallback;
	protected Action<Exception> _errorCallback;

	public bool canRestorePurchases = false;

	static PurchaseService () {
		switch(Application.platform) {
		case RuntimePlatform.MetroPlayerARM:
		case RuntimePlatform.MetroPlayerX64:
		case RuntimePlatform.MetroPlayerX86:
			instance = new WindowsPurchaseService();
			break;
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.Android:
			instance = new UnityPurchaseService();
			break;
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.WindowsPlayer:
		default:
			instance = new PurchaseService();
			break;
		}
	}

	public virtual void Initialize() {
	}

	public virtual IStoreController GetController() {
		return null;
	}

	public virtual void Purchase(string itemID, Action successCallback, Action<Exception> errorCallback) {
		_successCallback = successCallback;
		_errorCallback = errorCallback;
		// No store is contacted: the product is granted at once, and the error callback is never
		// called here.
		GiveProduct (itemID);
	}

	public virtual void GiveProduct(string itemID) {
		UnityEngine.Debug.Log ("GiveProduct: " + itemID);
		switch (itemID){
		case fullGameId:
			SaveGameManager.instance.purchaseData.fullGameUnlocked = true;
			SaveGameManager.instance.SaveGameData ();
			// Only the full game raises onFullGamePurchased.
			if (onFullGamePurchased != null) {
				onFullGamePurchased ();
			}
			break;
		case drawnBelowId:
			SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked = true;
			SaveGameManager.instance.SaveGameData ();
			break;
		}

		// An unrecognised itemID changes no save data but still triggers success. Clearing both
		// callbacks means each Purchase call reports success at most once.
		if (_successCallback != null) {
			_successCallback ();
			_successCallback = null;
			_errorCallback = null;
		}
	}

	public virtual void RestorePurchases(Action successCallback, Action<Exception> errorCallback) {
		if (successCallback != null) {
			successCallback ();
		}
	}

	public virtual string GetPrice(string itemID) {
		switch (itemID){
		case fullGameId:
			// Fixed display prices; any other ID returns the text "error".
			return "$2.99";
		case drawnBelowId:
			return "$0.99";
		default:
			return "error";
		}
	}
}
