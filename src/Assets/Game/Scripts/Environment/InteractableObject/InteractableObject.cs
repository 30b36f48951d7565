using UnityEngine;
using System.Collections.Generic;

public class InteractableObject : MonoBehaviour
{
	public List<ToolType> supportedToolTypes = new List<ToolType>();
	public EpicColor interactableColor;
	public bool enableInteraction = true;
	public PlayerTrigger playerTrigger;
	public GameObject renderersParent;
	public AudioSource audioSource;
	public bool targeted;

	protected ToolType _lastToolInteracted;
	protected Animator[] _animators;
	bool _interactTrigger;

	public virtual void Start()
	{
		Setup();
	}

	public virtual void Setup()
	{
		_animators = GetComponentsInChildren<Animator>();
		if (!audioSource) audioSource = GetComponent<AudioSource>();
		if (!playerTrigger) playerTrigger = GetComponentInChildren<PlayerTrigger>();
	}

	public virtual void Update()
	{
		if (_interactTrigger)
		{
			_interactTrigger = false;
			OnInteraction();
		}
	}

	// Called by the stickman's tool hit; the interaction itself runs on the next Update, after overrides have read the hit.
	public virtual void Interact(ToolType tool = ToolType.None, float power = 0, EpicColor color = EpicColor.None, Stickman actor = null)
	{
		if (!enableInteraction || !supportedToolTypes.Contains(tool)) return;
		_lastToolInteracted = tool;
		if (interactableColor != EpicColor.None && color != interactableColor)
			OnColorMismatch();
		else
			_interactTrigger = true;
	}

	public virtual void OnInteraction()
	{
		enableInteraction = false;
	}

	public virtual void OnColorMismatch() { }

	public void SetTargeted(bool on)
	{
		targeted = on;
	}
}
