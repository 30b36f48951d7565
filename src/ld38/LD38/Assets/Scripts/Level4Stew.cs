/*
 * Tracks five stew ingredients and their visuals. AddIngredient sets the ingredient's flag and
 * publishes a message that turns off that character's speech trigger. Once water is in, it starts
 * a delayed effect for each added ingredient, and rain on the attached Rainable adds the water.
 * Update pushes color to the colored renderers whenever it changes and fades it toward targetColor
 * after the carrot. CheckForFinished plays the bird cutscene once all five are added.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Level4Stew : MonoBehaviour {

	public Color color = Color.white;
	public Color targetColor = Color.black;
	/// <summary>
	/// Taken from color at Start, so the carrot fade begins from the inspector's color.
	/// </summary>
	private Color _startColor = Color.white;
	public float colorChangeTime = 2f;
	/// <summary>
	/// Starts at white, so an initial white color is not pushed to the renderers until color first
	/// changes.
	/// </summary>
	private Color _lastColor = Color.white;
	private float _colorChangeTimer;
	private bool _changingColor;

	public bool waterAdded;
	public bool coalAdded;
	public bool saltAdded;
	public bool carrotAdded;
	public bool flavorAdded;

	private bool _bubblesActive;
	private bool _carrotFloaterActive;
	private bool _sparklesActive;
	private bool _saltActive;

	/// <summary>
	/// Seconds between an ingredient being added, with water present, and its effect starting.
	/// </summary>
	private float _waterDelay = 2f;

	public ParticleSystem bubbles;
	public Renderer[] coloredRenderers;
	public ParticleSystem[] coloredParticles;
	/// <summary>
	/// Filled at Start with each coloredParticles renderer, appending to whatever the list already
	/// holds.
	/// </summary>
	public List<Renderer> coloredParticleRenderers;
	public ParticleSystem[] bubbleParticles;
	public ParticleSystem[] saltParticles;
	public ParticleSystem[] sparkleParticles;
	public Animator carrotFloater;
	public GameObject coalPile;

	private Rainable _rainable;
	private Animator _anim;

	public bool addIngredientTrigger;
	public StewIngredient debugIngredient;

	public Cutscene chefCutscene;
	public Cutscene birdCutscene;

	// Use this for initialization
	void Start () {
		_rainable = GetComponent<Rainable>();
		_anim = GetComponentInChildren<Animator>();
		_startColor = color;
		foreach(ParticleSystem particle in coloredParticles) {
			coloredParticleRenderers.Add(particle.GetComponent<Renderer>());
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(color != _lastColor) {
			_lastColor = color;
			foreach(Renderer render in coloredRenderers) {
				render.material.color = color;
			}
			foreach(Renderer render in coloredParticleRenderers) {
				render.material.color = color;
			}
		}

		// Adds water once after rain; this path, like the public Add methods, does not call
		// CheckForFinished.
		if(!waterAdded && _rainable.hasBeenRained) {
			AddIngredient(StewIngredient.Water);
		}

		if(_changingColor) {
			_colorChangeTimer += Time.deltaTime;
			// With colorChangeTime 2, at one second the color is halfway from the start color to
			// targetColor; Color.Lerp clamps, so any overshoot holds at targetColor.
			color = Color.Lerp(_startColor, targetColor, _colorChangeTimer/colorChangeTime);
			if(_colorChangeTimer >= colorChangeTime) {
				_changingColor = false;
			}
		}

		// Inspector hook that adds debugIngredient and then checks for completion.
		if(addIngredientTrigger) {
			addIngredientTrigger = false;
			AddIngredient(debugIngredient);
			CheckForFinished();
		}
	}

	public void AddSalt () {
		AddIngredient(StewIngredient.Salt);
	}

	public void AddWater () {
		AddIngredient(StewIngredient.Water);
	}

	public void AddCoal () {
		AddIngredient(StewIngredient.Coal);
	}

	public void AddFlavor () {
		AddIngredient(StewIngredient.Flavor);
	}

	public void AddCarrot () {
		AddIngredient(StewIngredient.Carrot);
	}

	public void AddIngredient (StewIngredient item) {
		switch(item) {
			case StewIngredient.Water:
				if(_anim) {
					_anim.SetTrigger("Rain");
				}
				waterAdded = true;
				Messenger.instance.Publish("chef", new Message(this, "toggleoffspeechtrigger"));
				CutsceneController.instance.StartCutscene(chefCutscene);
				break;
			case StewIngredient.Coal:
				if(coalPile) {
					coalPile.SetActive(true);
				}
				Messenger.instance.Publish("miner", new Message(this, "toggleoffspeechtrigger"));
				coalAdded = true;
				break;
			case StewIngredient.Carrot:
				Messenger.instance.Publish("farmer", new Message(this, "toggleoffspeechtrigger"));
				_changingColor = true;
				carrotAdded = true;
				break;
			case StewIngredient.Salt:
				Messenger.instance.Publish("fisherman", new Message(this, "toggleoffspeechtrigger"));
				saltAdded = true;
				break;
			case StewIngredient.Flavor:
				Messenger.instance.Publish("scientist", new Message(this, "toggleoffspeechtrigger"));
				flavorAdded = true;
				break;
		}
		// Every call rechecks all flags, so ingredients added before the water get their effects
		// once the water arrives.
		if(waterAdded) {
			if(!_bubblesActive && coalAdded) {
				StartCoroutine(ActivateBubbles());
			}
			if(!_saltActive && saltAdded) {
				StartCoroutine(ActivateSalt());
			}
			if(!_sparklesActive && flavorAdded) {
				StartCoroutine(ActivateSparkles());
			}
			if(!_carrotFloaterActive && carrotAdded) {
				StartCoroutine(ActivateCarrot());
			}
		}
	}

	private IEnumerator ActivateBubbles () {
		yield return new WaitForSeconds(_waterDelay);
		foreach(ParticleSystem p in bubbleParticles) {
			p.Play();
		}
		_bubblesActive = true;
	}

	private IEnumerator ActivateSalt () {
		yield return new WaitForSeconds(_waterDelay);
		foreach(ParticleSystem p in saltParticles) {
			p.Play();
		}
		_saltActive = true;
	}

	private IEnumerator ActivateCarrot () {
		yield return new WaitForSeconds(_waterDelay);
		if(carrotFloater) {
			carrotFloater.SetTrigger("Float");
		}
		_carrotFloaterActive = true;
	}

	private IEnumerator ActivateSparkles () {
		yield return new WaitForSeconds(_waterDelay);
		foreach(ParticleSystem p in sparkleParticles) {
			p.Play();
		}
		_sparklesActive = true;
	}

	public void CheckForFinished () {
		// Needs all five flags, in any order.
		if(waterAdded && coalAdded && saltAdded && flavorAdded && carrotAdded) {
			CutsceneController.instance.StartCutscene(birdCutscene);
		}
	}
}
