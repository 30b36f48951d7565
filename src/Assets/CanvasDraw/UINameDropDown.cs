using UnityEngine;

public class UINameDropDown : UIDropDown
{
	public static UINameDropDown instance;

	public UIWidget background;
	public UIInput input;
	public bool visible;

	private DrawingType _drawingType;

	protected override void Awake()
	{
		instance = this;
		showGameScreenOnHide = false;

		if (!input)
		{
			input = GetComponentInChildren<UIInput>();
		}

		base.Awake();
	}

	public override void Show()
	{
		_drawingType = DrawingManager.instance.currentDrawing.drawingType;
		input.value = DefaultName(_drawingType);
		visible = true;

		if (background)
		{
			background.gameObject.SetActive(true);
		}

		base.Show();
	}

	public void Done()
	{
		string drawingName = input.value.Trim();

		if (drawingName.Length == 0)
		{
			drawingName = DefaultName(_drawingType);
		}

		if (_drawingType == DrawingType.Stickman)
		{
			SaveGameManager.instance.SetPlayerName(drawingName);
		}
		else if (_drawingType == DrawingType.Friend)
		{
			SaveGameManager.instance.SetFriendName(drawingName);
		}

		if (DrawingManager.instance.currentDrawing)
		{
			DrawingManager.instance.currentDrawing.name = drawingName;
			DrawingManager.instance.CompleteCurrentDrawing();
		}

		Hide();
	}

	public override void TweenFinished()
	{
		if (_hiding)
		{
			visible = false;

			if (background)
			{
				background.gameObject.SetActive(false);
			}
		}

		base.TweenFinished();
	}

	private string DefaultName(DrawingType type)
	{
		DrawingData data;

		if (SaveGameManager.instance.GetSelectedData(out data, type) && !string.IsNullOrEmpty(data.name))
		{
			return data.name;
		}

		switch (type)
		{
			case DrawingType.Stickman:
				return "STICKMAN";
			case DrawingType.Friend:
				return "BOB";
			default:
				return Localization.Get(type.ToString()).ToUpperInvariant();
		}
	}

	private void OnDestroy()
	{
		instance = null;
	}
}
