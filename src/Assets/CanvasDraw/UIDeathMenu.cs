/*
 * Death screen. Show pauses the game, shows the localized cause of death, and poses the player's
 * stickman with the matching death effect. Its buttons lead to the title screen, level select, a
 * respawn, or a purchase. On start it may destroy itself in the DLC, depending on purchase state.
 * Otherwise it registers itself with GameScreen and waits hidden.
 */
using System.Collections;
using UnityEngine;

public class UIDeathMenu : MonoBehaviour
{
	public UILabel deathMessage;
	public UILabel salesPitch;
	
	public DamageSource damageSource;
	
	public bool visible;
	
	/// <summary>
	/// Marks the free-version menu. In the DLC, a menu is destroyed when this flag equals the
	/// unlocked flag, so the free menu survives only while locked and the full menu only once
	/// unlocked.
	/// </summary>
	public bool drawnBelowFree;
	
	private RespawnManager _checkpointManager;
	private UIDrawing _stickman;
	private TweenPosition _tweenPosition;

	private bool _hiding;
	
	private void Awake()
	{
		_checkpointManager = FindObjectOfType<RespawnManager>();
		_stickman = GetComponentInChildren<UIDrawing>();
		
		_tweenPosition = GetComponent<TweenPosition>();
		_tweenPosition.enabled = false;
	}

	public IEnumerator Start()
	{
		if (DLCManager.instance.isDLC && drawnBelowFree == SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked)
		{
			Destroy(gameObject);
		}
		else
		{
			// Waits one frame at a time until GameScreen exists, so the registration below never
			// sees a null instance.
			while (!GameScreen.instance)
			{
				yield return null;
			}
			
			GameScreen.instance.deathMenu = this;
			gameObject.SetActive(false);
		}
	}

	public void Show(DamageSource source)
	{
		visible = true;
		damageSource = source;
		
		SetDeathText();
		// A time scale of 0 freezes gameplay while the menu is open.
		GameScreen.instance.SetTimeScale(0);

		_hiding = false;
		gameObject.SetActive(true);
		
		if (_tweenPosition)
		{
			if (_tweenPosition.tweenFactor < 0.5f)
			{
				UISoundController.instance.PlayMenuShowSound();
			}
			
			_tweenPosition.PlayForward();
		}
		
		DrawingData stickmanData;
		// The stickman preview is only posed when the player has a selected Stickman drawing
		// saved.
		if (_stickman && SaveGameManager.instance.GetSelectedData(out stickmanData, DrawingType.Stickman))
		{
			_stickman.LoadDrawing(stickmanData);
			_stickman.SetDeath(damageSource);
		}

		if (salesPitch)
		{
			salesPitch.text = Localization.Get("DrawnBelowDemoDeath").Replace("<PRICE>", PurchaseService.instance.GetPrice("drawnbelow")).ToUpperInvariant();
		}
	}
	
	public void Hide()
	{
		_hiding = true;

		if (_tweenPosition.tweenFactor > 0.5f)
		{
			UISoundController.instance.PlayMenuHideSound();
		}
		
		_tweenPosition.PlayReverse();
	}

	public void TweenFinished()
	{
		if (_hiding)
		{
			_hiding = false;
			visible = false;
			gameObject.SetActive(false);
		}
	}

	public void TitleScreen()
	{
		SceneLoader.Load("TitleScreen");
	}
	
	public void LevelSelect()
	{
		SceneLoader.Load("LevelSelect");
	}

	/// <summary>
	/// A scene with a RespawnManager respawns at the checkpoint. Otherwise the DLC hands off to its
	/// own routine, and any other scene reloads.
	/// </summary>
	public void Continue()
	{
		if (_checkpointManager)
		{
			GameScreen.instance.ShowGameUI();
			_checkpointManager.Respawn();
		}
		else if (DLCManager.instance.isDLC)
		{
			// The coroutine is started on DLCManager, so that object, not this menu, owns it.
			DLCManager.instance.StartCoroutine(DLCManager.instance.OnContinueAfterDeath());
		}
		else
		{
			SceneLoader.Reload();
		}
	}

	public void SetDeathText()
	{
		string message;
		
		// GiantSnake uses the generic message. Every other source uses the key "Death" plus the
		// enum name, e.g. "DeathFall" for a value named Fall.
		if (damageSource == DamageSource.GiantSnake)
		{
			message = Localization.Get("DeathGeneric");
		}
		else
		{
			message = Localization.Get("Death" + damageSource);
		}
		
		deathMessage.text = message.ToUpper();
	}
	
	public void PurchaseDrawnBelow()
	{
		PurchaseService.instance.Purchase("drawnbelow", OnDrawnBelowPurchaseSuccess, OnDrawnBelowPurchaseFail);
		GameScreen.instance.ShowSpinner();
	}
	
	public void OnDrawnBelowPurchaseSuccess()
	{
		GameScreen.instance.HideSpinner();
		
		SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked = true;
		SaveGameManager.instance.SavePurchaseData();
		SaveGameManager.instance.RestoreDrawnBelowDataPostPurchase();

		DLCManager.instance.StartCoroutine(DLCManager.instance.OnContinueAfterDeath());
	}
	
	/// <summary>
	/// A failed purchase hides the spinner and continues like a successful one, without unlocking
	/// anything.
	/// </summary>
	public void OnDrawnBelowPurchaseFail(System.Exception exc)
	{
		GameScreen.instance.HideSpinner();

		DLCManager.instance.StartCoroutine(DLCManager.instance.OnContinueAfterDeath());
	}
}
