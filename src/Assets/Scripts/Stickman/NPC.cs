using UnityEngine;

public class NPC : Stickman
{
	[Header("NPC")]
	[Tooltip("Image per mood, indexed by StickmanVariant")] public Material[] variantMaterials;
	public StickmanVariant defaultVariant;
	public StickmanVariant currentVariant;
	public SpeechTrigger speechTrigger;
	public bool followPlayer;
	public float followDistance = 8f;
	public bool wanderToStart;
	public float wanderRange = 4f;

	private Vector3 _startPosition;
	private string _channel;

	protected override void Awake()
	{
		base.Awake();
		if (!speechTrigger)
			speechTrigger = GetComponentInChildren<SpeechTrigger>(true);
	}

	// may be called early by CreditsStickman, then again by the engine
	public override void Start()
	{
		if (_stickmanDrawing)
			return;
		base.Start();
		_startPosition = transform.position;
		if (CutsceneController.instance)
			CutsceneController.instance.AddStickman(this, (int)stickmanType);

		StickmanDrawing sd = GetComponentInChildren<StickmanDrawing>();
		if (!sd)
			sd = new GameObject(stickmanType.ToString()).AddComponent<StickmanDrawing>();
		SetStickmanDrawing(sd);
		SetStickman(defaultVariant);

		if (Messenger.instance)
		{
			_channel = stickmanType.ToString().ToLowerInvariant();
			Messenger.instance.Subscribe(_channel, OnNPCMessage);
		}
	}

	public override void SetStickman(StickmanVariant newVariant, bool newDefault = true)
	{
		currentVariant = newVariant;
		if (newDefault)
			defaultVariant = newVariant;

		int i = (int)newVariant;
		if (stickman && variantMaterials != null && i < variantMaterials.Length && variantMaterials[i])
			stickman.LoadImage(variantMaterials[i]);
	}

	public void SetVariantToDefault()
	{
		SetStickman(defaultVariant, false);
	}

	public override void UpdateInput()
	{
		base.UpdateInput();
		if (executingCutsceneAction || (CutsceneController.instance && CutsceneController.instance.cutsceneIsActive))
			return;

		if (followPlayer && Player.instance)
		{
			Vector3 p = Player.instance.transform.position;
			if ((p - transform.position).sqrMagnitude > followDistance * followDistance)
				WalkToPoint(p);
			else if (movingTowardTarget)
				SetAction(StickmanAction.Idle);
		}
		else if (wanderToStart && !movingTowardTarget && (_startPosition - transform.position).sqrMagnitude > wanderRange * wanderRange)
			WalkToPoint(_startPosition);
	}

	private void OnNPCMessage(Message message)
	{
		if (message.message == "toggleoffspeechtrigger" && speechTrigger)
			speechTrigger.ToggleOff();
		else if (message.message == "toggleoffsba")
		{
			if (speechTrigger)
				speechTrigger.showAnimation = false;
			if (speechBubble)
				speechBubble.HideAnimation();
		}
	}

	private void OnDestroy()
	{
		if (_channel != null && Messenger.instance)
			Messenger.instance.Unsubscribe(_channel, OnNPCMessage);
	}
}
