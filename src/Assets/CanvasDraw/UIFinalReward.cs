/*
 * Grants the reward for completing the collections. On Start it either starts the reward or
 * destroys itself. The reward coroutine waits, deserializes four bundled drawings, saves each one
 * to the first free slot and loads it into a preview, then marks the collection complete, earns
 * the achievement, saves, and shows the panel. Most steps are spread over separate frames while a
 * spinner is shown.
 */
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

public class UIFinalReward : UIDropDown
{
	public UIDrawing stickmanDrawing;
	public UIDrawing pickaxeDrawing;
	public UIDrawing swordDrawing;
	public UIDrawing keyDrawing;

	public TextAsset stickman;
	public TextAsset pickaxe;
	public TextAsset sword;
	public TextAsset key;
	
	/// <summary>
	/// Skips the base Awake, which would deactivate the object, so Start runs and the coroutine can
	/// start.
	/// </summary>
	protected override void Awake()
	{
		_tweenPosition = GetComponent<TweenPosition>();
		EventDelegate.Add(_tweenPosition.onFinished, TweenFinished);
	}

	private void Start()
	{
		if (SaveGameManager.instance.CheckCollectionsJustCompleted())
		{
			StartGiveFinalReward();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void StartGiveFinalReward()
	{
		StartCoroutine(GiveFinalReward());
	}

	private IEnumerator GiveFinalReward()
	{
		yield return new WaitForSeconds(3f);
		
		GameScreen.instance.HideGameUI();
		GameScreen.instance.ShowSpinner();
		
		yield return new WaitForSeconds(1f);

		// Each TextAsset holds a DrawingData in JSON. Each drawing is saved and also shown in its
		// preview, with a frame yielded between drawings.
		var data = JsonConvert.DeserializeObject<DrawingData>(stickman.ToString());
		SaveGameManager.instance.SaveDrawingToFirstAvailable(data, true);
		stickmanDrawing.LoadDrawing(data);
		yield return null;
		data = JsonConvert.DeserializeObject<DrawingData>(pickaxe.ToString());
		SaveGameManager.instance.SaveDrawingToFirstAvailable(data, true);
		pickaxeDrawing.LoadDrawing(data);
		yield return null;
		data = JsonConvert.DeserializeObject<DrawingData>(sword.ToString());
		SaveGameManager.instance.SaveDrawingToFirstAvailable(data, true);
		swordDrawing.LoadDrawing(data);
		yield return null;
		data = JsonConvert.DeserializeObject<DrawingData>(key.ToString());
		keyDrawing.LoadDrawing(data);
		SaveGameManager.instance.SaveDrawingToFirstAvailable(data, true);
		
		yield return null;
		
		// The flag is set before SaveGameData below, so it is written with the rest of the game
		// data.
		SaveGameManager.instance.saveData.collectionsComplete = true;
		AchievementService.instance.EarnAchievement(GameAchievement.CollectionComplete, false);
		
		yield return null;
		
		SaveGameManager.instance.SaveDrawingData();
		
		yield return null;
		
		SaveGameManager.instance.SaveGameData();
		
		yield return null;
		
		var labels = GetComponentsInChildren<UILabel>();
		foreach (var label in labels)
		{
			// Labels are upper-cased here, after their text is set, just before the panel is
			// shown.
			label.text = label.text.ToUpperInvariant();
		}
		
		GameScreen.instance.HideSpinner();
		GameScreen.instance.menuBackground.SetActive(true);
		
		yield return new WaitForSeconds(1f);
		
		Show();
	}

	/// <summary>
	/// The background and game UI are restored at the start of the hide rather than when the tween
	/// finishes.
	/// </summary>
	public override void Hide()
	{
		GameScreen.instance.menuBackground.SetActive(false);
		GameScreen.instance.ShowGameUI();
		
		base.Hide();
	}
}
