using UnityEngine;

public class DrawingManager : MonoBehaviour
{
	public static DrawingManager instance;

	public bool intro;
	public Drawing currentDrawing;
	public Color selectedColor = EpicColors.DarkGray;
	public float selectedThickness = 0.2f;
	public int drawingLayer;

	[Header("Feedback")]
	public AudioSource drawingNoise;
	public AudioClip lineEndSound;
	public ParticleSystem drawParticles;

	[Header("World drawing containers")]
	public GameObject leaves;
	public Transform wires;
	public Transform ice;

	[Header("Eggs")]
	public Object eggEffectObject;
	public Object birdPrefab;
	public Object fatBirdPrefab;
	public Object redDragonPrefab;
	public Object blueDragonPrefab;
	public AudioClip EggHatchSound;
	public AudioClip EggRotSound;
	public AudioClip EggShakeSound;

	[Header("Ice, rain, wires")]
	public Object iceCubeObject;
	public Object iceSteamObject;
	public AudioClip IceFreezeSound;
	public Object rainEffectObject;
	public Object rainParticlesObject;
	public Object wireSparksObject;

	short _slot;
	bool _fromSketchbook;

	void Awake()
	{
		instance = this;
		if (!drawingNoise)
		{
			drawingNoise = gameObject.AddComponent<AudioSource>();
			drawingNoise.playOnAwake = false;
			drawingNoise.loop = true;
		}
		if (!leaves) leaves = Container("Leaves").gameObject;
		if (!wires) wires = Container("Wires");
		if (!ice) ice = Container("Ice");
	}

	Transform Container(string containerName)
	{
		Transform t = new GameObject(containerName).transform;
		t.parent = transform;
		return t;
	}

	void Start()
	{
		if (intro)
		{
			StartDrawing(DrawingType.Stickman, SaveGameManager.instance.GetFirstEmptySlot(DrawingType.Stickman), false, false, null);
		}
		else if (Player.instance && !Player.instance.stickman)
		{
			EquipSelections();
		}
	}

	void OnDestroy()
	{
		if (instance == this) instance = null;
	}

	public void DrawingForNewPencil(DrawingType type)
	{
		DrawingData data;
		short slot = SaveGameManager.instance.GetFirstEmptySlot(type);
		bool back = slot < 0 || SaveGameManager.instance.GetSelectedData(out data, type);
		StartDrawing(type, slot, back, false, null);
	}

	public void NewSketchbookDrawing(DrawingType type, short index)
	{
		StartDrawing(type, index, true, true, null);
	}

	public void EditSketchbookDrawing(DrawingType type, short index)
	{
		DrawingData data = SaveGameManager.instance.GetData(type, index);
		StartDrawing(type, index, true, true, data.lines != null ? data : (DrawingData?)null);
	}

	void StartDrawing(DrawingType type, short slot, bool backAvailable, bool fromSketchbook, DrawingData? edit)
	{
		if (currentDrawing && !currentDrawing.completed) currentDrawing.Remove();
		_slot = slot;
		_fromSketchbook = fromSketchbook;
		switch (type)
		{
			case DrawingType.Leaf: NewLeaf(); break;
			case DrawingType.Wire: NewWire(); break;
			case DrawingType.Ice: NewIce(); break;
			case DrawingType.Rain: currentDrawing = Make<RainDrawing>("rain", null); break;
			case DrawingType.Egg: currentDrawing = Make<EggDrawing>("egg", null); break;
			default:
				CanvasDrawing drawing = NewCanvasDrawing(type);
				DrawCanvas canvas = FindObjectOfType<DrawCanvas>();
				if (canvas) drawing.transform.SetParent(canvas.transform, false);
				if (edit.HasValue) drawing.LoadDrawing(edit.Value, true);
				drawing.thickness = selectedThickness;
				currentDrawing = drawing;
				if (GameScreen.instance) GameScreen.instance.ShowCanvasDrawUI(type, backAvailable);
				if (drawing.lines.Count > 0) ShowDrawControls();
				return;
		}
		if (GameScreen.instance) GameScreen.instance.ShowDrawUI(type);
	}

	CanvasDrawing NewCanvasDrawing(DrawingType type)
	{
		string drawingName = Localization.Get(type.ToString());
		switch (type)
		{
			case DrawingType.Sword: return Make<SwordDrawing>(drawingName, null);
			case DrawingType.Pickaxe: return Make<PickaxeDrawing>(drawingName, null);
			case DrawingType.Key: return Make<KeyDrawing>(drawingName, null);
		}
		StickmanDrawing stickman = Make<StickmanDrawing>(drawingName, null);
		stickman.drawingType = type;
		stickman.intro = intro;
		return stickman;
	}

	T Make<T>(string drawingName, Transform parent) where T : Drawing
	{
		T drawing = new GameObject(drawingName).AddComponent<T>();
		if (parent) drawing.transform.parent = parent;
		return drawing;
	}

	public WireDrawing NewWire()
	{
		WireDrawing drawing = Make<WireDrawing>("wire", wires);
		currentDrawing = drawing;
		return drawing;
	}

	public IceDrawing NewIce()
	{
		IceDrawing drawing = Make<IceDrawing>("ice", ice);
		currentDrawing = drawing;
		return drawing;
	}

	public LeafDrawing NewLeaf()
	{
		LeafDrawing drawing = Make<LeafDrawing>("leaf", leaves.transform);
		currentDrawing = drawing;
		return drawing;
	}

	public void CompleteCurrentDrawing()
	{
		Drawing drawing = currentDrawing;
		if (!drawing) return;
		currentDrawing = null;
		drawingNoise.Stop();
		CanvasDrawing canvasDrawing = drawing as CanvasDrawing;
		if (drawing.lines.Count == 0)
		{
			drawing.Remove();
		}
		else if (!canvasDrawing)
		{
			if (GameScreen.instance) GameScreen.instance.ShowGameUI();
			drawing.Complete();
			return;
		}
		else
		{
			ToolDrawing tool = drawing as ToolDrawing;
			if (tool && !_fromSketchbook) SaveGameManager.instance.saveData.selectedTool = tool.toolType;
			canvasDrawing.SaveAndRemove(_slot);
			Select(drawing.drawingType, _slot);
		}
		if (canvasDrawing && _fromSketchbook)
		{
			if (GameScreen.instance) GameScreen.instance.ShowSketchbookAtTab(drawing.drawingType, _slot / 8);
			return;
		}
		if (drawing.drawingType == DrawingType.Friend) TrySetEvilFriend(FindObjectOfType<EvilFriend>());
		else if (canvasDrawing) EquipSelections();
		if (GameScreen.instance) GameScreen.instance.ShowGameUI();
	}

	void Select(DrawingType type, short slot)
	{
		SaveData save = SaveGameManager.instance.saveData;
		switch (type)
		{
			case DrawingType.Stickman: save.selectedStickman = slot; break;
			case DrawingType.Friend: save.selectedFriend = slot; SaveGameManager.instance.SetFriendName(); break;
			case DrawingType.Sword: save.selectedSword = slot; break;
			case DrawingType.Pickaxe: save.selectedPickaxe = slot; break;
			case DrawingType.Key: save.selectedKey = slot; break;
		}
		SaveGameManager.instance.SaveGameData();
	}

	public void UndoCurrentDrawing()
	{
		if (!currentDrawing) return;
		UndoResult result = currentDrawing.Undo();
		if (result == UndoResult.FinalLineRemoved)
		{
			HideDrawControls();
		}
		else if (result == UndoResult.UndoFailed && UISoundController.instance)
		{
			UISoundController.instance.PlayErrorSound();
		}
	}

	public void CancelCurrentDrawing(GameObject sender)
	{
		Drawing drawing = currentDrawing;
		if (!drawing) return;
		currentDrawing = null;
		if (!drawing.completed) drawing.Remove();
		drawingNoise.Stop();
		if (!GameScreen.instance) return;
		if (_fromSketchbook && UICanvasDraw.instance && sender == UICanvasDraw.instance.gameObject)
		{
			GameScreen.instance.ShowSketchbook();
		}
		else
		{
			GameScreen.instance.ShowGameUI();
		}
	}

	public void EquipSelections()
	{
		Player player = Player.instance;
		DrawingData data;
		if (!player || !SaveGameManager.instance.GetSelectedData(out data, DrawingType.Stickman)) return;
		StickmanDrawing stickman = (StickmanDrawing)NewCanvasDrawing(DrawingType.Stickman);
		stickman.LoadDrawing(data, true);
		player.SetStickmanDrawing(stickman);
		stickman.Complete();
		DrawingType toolType;
		if (Constants.GetDrawingTypeFromTool(SaveGameManager.instance.saveData.selectedTool, out toolType) && SaveGameManager.instance.GetSelectedData(out data, toolType))
		{
			ToolDrawing tool = (ToolDrawing)NewCanvasDrawing(toolType);
			tool.LoadDrawing(data);
			player.Equip(tool, true);
		}
		else if (player.activeTool != null)
		{
			player.Unequip();
		}
	}

	public void TrySetEvilFriend(EvilFriend evilFriend)
	{
		DrawingData data;
		if (!SaveGameManager.instance.GetSelectedData(out data, DrawingType.Friend)) return;
		StickmanDrawing friend = (StickmanDrawing)NewCanvasDrawing(DrawingType.Friend);
		friend.LoadDrawing(data, true);
		evilFriend.SetStickmanDrawing(friend);
		friend.Complete();
	}

	public void SetColor(Color color)
	{
		selectedColor = color;
		if (currentDrawing && !currentDrawing.completed) currentDrawing.SetColor(color);
	}

	public void SetThickness(float thickness)
	{
		selectedThickness = thickness;
		if (currentDrawing && !currentDrawing.completed) currentDrawing.thickness = thickness;
	}

	public void ShowDrawControls()
	{
		if (UIDrawControls.instance) UIDrawControls.instance.Show();
	}

	public void HideDrawControls()
	{
		if (UIDrawControls.instance) UIDrawControls.instance.Hide();
	}

	public void PlayLineEndSound()
	{
		drawingNoise.Stop();
		if (lineEndSound) drawingNoise.PlayOneShot(lineEndSound);
	}
}
