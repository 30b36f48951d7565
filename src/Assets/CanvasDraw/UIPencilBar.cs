using System;
using UnityEngine;

public class UIPencilBar : MonoBehaviour
{
	public GameObject[] pencils = new GameObject[0];

	private TweenPosition _tweenPosition;

	private void Awake()
	{
		_tweenPosition = GetComponent<TweenPosition>();
	}

	public void RefreshButtons()
	{
		foreach (GameObject pencil in pencils)
		{
			DrawingType type = (DrawingType)Enum.Parse(typeof(DrawingType), pencil.name);
			pencil.SetActive(DLCManager.instance.collectedPencils.Contains(type));
		}
	}

	public void PencilPressed()
	{
		DrawingManager.instance.DrawingForNewPencil((DrawingType)Enum.Parse(typeof(DrawingType), UIButton.current.name));
	}

	public void Show()
	{
		RefreshButtons();

		if (_tweenPosition.tweenFactor < 0.5f)
		{
			UISoundController.instance.PlayBarShowSound();
		}

		_tweenPosition.PlayForward();
	}

	public void Hide()
	{
		if (_tweenPosition.tweenFactor > 0.5f)
		{
			UISoundController.instance.PlayBarHideSound();
		}

		_tweenPosition.PlayReverse();
	}
}
