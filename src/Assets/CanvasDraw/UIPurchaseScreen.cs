using System;
using UnityEngine;

public class UIPurchaseScreen : UIDropDown
{
	public static UIPurchaseScreen instance;

	public UILabel priceLabel;
	public GameObject restoreButton;
	public GameObject spinner;

	protected override void Awake()
	{
		instance = this;
		base.Awake();
	}

	public override void Show()
	{
		CorrectUI();
		base.Show();
	}

	public void CorrectUI()
	{
		if (priceLabel)
		{
			priceLabel.text = PurchaseService.instance.GetPrice(PurchaseService.fullGameId);
		}

		if (restoreButton)
		{
			restoreButton.SetActive(PurchaseService.instance.canRestorePurchases);
		}

		if (SaveGameManager.instance.purchaseData.fullGameUnlocked && gameObject.activeSelf)
		{
			Hide();
		}
	}

	public void Purchase()
	{
		SetSpinner(true);
		PurchaseService.instance.Purchase(PurchaseService.fullGameId, OnPurchaseSuccess, OnPurchaseFail);
	}

	public void RestorePurchases()
	{
		SetSpinner(true);
		PurchaseService.instance.RestorePurchases(OnPurchaseSuccess, OnPurchaseFail);
	}

	public void OnPurchaseSuccess()
	{
		SetSpinner(false);
		CorrectUI();
	}

	public void OnPurchaseFail(Exception exc)
	{
		SetSpinner(false);
	}

	private void SetSpinner(bool active)
	{
		if (spinner)
		{
			spinner.SetActive(active);
		}
	}

	private void OnDestroy()
	{
		instance = null;
	}
}
