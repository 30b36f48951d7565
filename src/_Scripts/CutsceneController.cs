/*
 * Runs one cutscene at a time as an ordered list of instructions, stepping through it in
 * FixedUpdate once each instruction's delay has elapsed. ExecuteInstruction applies music, camera,
 * animator, stickman, messenger, audio, method and activation effects. It may also set a wait flag
 * that stops the clock until something releases it: the camera or a stickman finishing, a
 * "complete" speech message, or an "instructionfinished" message or FinishAction call. Cutscenes
 * are started by object, list index or GameObject name, and one requested while another runs is
 * queued until it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CutsceneController : MonoBehaviour {
	public static CutsceneController instance;

	/// <summary>
	/// Indexed by the int value of StickmanType; Start puts the player in slot 0, and AddStickman
	/// fills the others.
	/// </summary>
	public Stickman[] cutsceneActors = new Stickman[7];

	public List<Cutscene> cutscenes;
	public float cutsceneTime;
	public float instructionTime;

	private Cutscene _currentCutscene;
	private CutsceneInstruction _currentInstruction;
	public bool cutsceneIsActive;
	public int cutsceneIndex;
	public int instructionIndex;

	public string cutsceneName = "TestCutscene1";
	/// <summary>
	/// Setting this starts cutsceneName on the next physics step, falling back to cutsceneIndex if
	/// no cutscene has that name.
	/// </summary>
	public bool cutsceneTrigger;

	private bool _waitingForStickman;
	private Stickman _waitingStickman;

	private bool _waitingForCamera;
	private bool _waitingForSpeech;

	private bool _waitingForActionFinished;

	private AudioSource _audioSource;

	private Cutscene _queuedCutscene;

	void Awake() {
		instance = this;
	}

	void Start() {
		cutsceneActors[0] = Player.instance;

		_audioSource = GetComponent<AudioSource>();

		foreach(Cutscene cs in GetComponentsInChildren<Cutscene>()) {
			cutscenes.Add(cs);
		}

		Messenger.instance.Subscribe("loadlevel", OnLoadLevelMessage);
		Messenger.instance.Subscribe("cutscene", OnCutsceneMessage);

		Messenger.instance.Subscribe("speech", OnSpeechMessage);
	}

	void FixedUpdate () {
		// While a speech or action-finished wait is set, the clock does not advance at all, and
		// only messages or FinishAction clear those flags.
		if(cutsceneIsActive && !_waitingForSpeech && !_waitingForActionFinished) {
			if(!_waitingForStickman && !_waitingForCamera) {
				cutsceneTime += Time.deltaTime;
				instructionTime += Time.deltaTime;
				float time = _currentInstruction.time;
				// While a cutscene is being skipped every delay becomes zero, so one instruction
				// runs per physics step.
				if(MainCamera.instance.skippingCutscene) {
					time = 0f;
				}
				
				// Each time is a delay after the previous instruction. Example: times {0, 2} run
				// the first instruction on the first step and the second after about two seconds
				// of fixed steps. At that point index 2 equals the count and the cutscene resets.
				if(instructionTime >= time) {
					CutsceneInstruction prevInstruction = _currentInstruction;
					ExecuteInstruction(_currentInstruction);
					
					// Only StartCutscene otherwise sets the current instruction, so a change means
					// the instruction just run started another cutscene; its waits are cleared and
					// this step ends.
					if(_currentInstruction != prevInstruction) {
						instructionIndex = 0;
						_waitingForStickman = false;
						_waitingStickman = null;
						_waitingForCamera = false;
						return;
					} else {
						if(_currentCutscene.instructions.Count > instructionIndex) {
							_currentInstruction = _currentCutscene.instructions[instructionIndex];
							instructionTime = 0;
						} else {
							Reset();
							// Only one cutscene is queued; it starts right after this one resets.
							if(_queuedCutscene) {
								StartCutscene(_queuedCutscene);
								_queuedCutscene = null;
							}
						}
					}
				}
			} else {
				// && binds tighter than ||, so either a stickman wait whose actor has finished or
				// a camera wait whose camera has finished releases both waits.
				if(_waitingForStickman && !_waitingStickman.executingCutsceneAction || (_waitingForCamera && !MainCamera.instance.executingCutsceneAction)) {
					_waitingForStickman = false;
					_waitingStickman = null;
					_waitingForCamera = false;
				}
			}
		}
		if(cutsceneTrigger) {
			if(!StartCutscene(cutsceneName)) {
				StartCutscene(cutsceneIndex);
			}
			cutsceneTrigger = false;
		}
	}

	public bool StartCutscene(Cutscene cutscene) {
		if(cutscene) {
			if(cutsceneIsActive) {
				if(_currentCutscene != cutscene) {
					// A request made while a cutscene runs is queued, and a later request replaces
					// it; a request for the cutscene already running is ignored.
					_queuedCutscene = cutscene;
				}
				return false;
			}

			if(DrawingManager.instance && DrawingManager.instance.currentDrawing && !DrawingManager.instance.intro) {
				DrawingManager.instance.CancelCurrentDrawing(gameObject);
			}

			if(Time.timeScale != 1) {
				GameScreen.instance.SetTimeScale(1);
			}

			instructionIndex = 0;
			_currentCutscene = cutscene;
			// The instruction list must hold at least one entry.
			_currentInstruction = _currentCutscene.instructions[instructionIndex];
			cutsceneIsActive = true;
			if(Player.instance) {
				Player.instance.CancelAction();
			}

			// A skippable cutscene can be skipped only on later viewings; the first viewing
			// records its name in the save data and saves.
			if(cutscene.skippable) {
				if(SaveGameManager.instance.saveData.cutscenesSeen.Contains(cutscene.name)) {
					StartCoroutine(WaitShowCutsceneButton(cutscene.skipDelay));
				} else { 
					SaveGameManager.instance.saveData.cutscenesSeen.Add(cutscene.name);
					SaveGameManager.instance.SaveGameData();
				}
			}
			return true;
		} else {
			Debug.LogError("You dummy! That's a null cutscene!");
			Reset();
			return false;
		}
	}

	public IEnumerator WaitShowCutsceneButton(float delay) {
		// Polls every frame until GameScreen exists, then shows the skip button after the
		// cutscene's delay.
		while(!GameScreen.instance) {
			yield return null;
		}
		GameScreen.instance.ShowSkipCutscenButton(delay);
	}

	public bool StartCutscene(int index) {
		if(cutscenes.Count > index) {
			cutsceneIndex = index;
			return StartCutscene(cutscenes[cutsceneIndex]);
		} else {
			Debug.LogError("You dummy! There isn't a cutscene at index "+index+"!");
			Reset();
			return false;
		}
	}

	public bool StartCutscene(string name) {
		for(int i = 0; i < cutscenes.Count; i++) {
			// Matches the GameObject name, and the first match in list order wins.
			if(cutscenes[i].name == name) {
				return StartCutscene(cutscenes[i]);
			}
		}
		Debug.LogError("You dummy! There isn't a cutscene named "+name+"!");
		Reset();
		return false;
	}

	public void ExecuteInstruction(CutsceneInstruction instruction) {
		if(instruction.queueMusic.Length > 0) {
			for(int i = 0; i < instruction.queueMusic.Length; i++) {
				MusicController.instance.QueueMusic(instruction.queueMusic[i]);
			}
		}
		
		if(instruction.dequeueMusic.Length > 0) {
			for(int i = 0; i < instruction.dequeueMusic.Length; i++) {
				MusicController.instance.DequeueMusic(instruction.dequeueMusic[i]);
			}
		}
		switch(instruction.instructionType) {
			case CutsceneInstructionType.Camera:
				MainCamera.instance.ExecuteInstruction(instruction);
				if(instruction.waitForFinish) _waitingForCamera = true;
				break;
			case CutsceneInstructionType.Animator:
				GameObject animTarget = instruction.animInfo.target;
				 
				if(animTarget) {
					// Every Animator under the target receives the same action.
					Animator[] anims = animTarget.GetComponentsInChildren<Animator>();
					foreach(Animator anim in anims) {
						if(anim) {
							if(MainCamera.instance.skippingCutscene && instruction.animInfo.useSkipTrigger) {
								anim.SetTrigger("CutsceneSkip");
							} else {
								// If skipping begins later while the camera is still in the
								// cutscene, this watcher fires "CutsceneSkip" on the animator.
								if(instruction.animInfo.useSkipTrigger) StartCoroutine(AnimatorSpecialSkip(anim));
								switch(instruction.animInfo.type) {
									case AnimatorCutsceneAction.Bool:
										anim.SetBool(instruction.animInfo.animVarName, instruction.animInfo.animBool);
										break;
									case AnimatorCutsceneAction.Float:
										anim.SetFloat(instruction.animInfo.animVarName, instruction.animInfo.animFloat);
										break;
									case AnimatorCutsceneAction.Int:
										anim.SetInteger(instruction.animInfo.animVarName, instruction.animInfo.animInt);
										break;
									case AnimatorCutsceneAction.Clip:
										anim.Play(instruction.animInfo.animVarName);
										break;
									default: //trigger
										anim.SetTrigger(instruction.animInfo.animVarName);
										break;
								}
							}
						}
					}
				}
				break;
			case CutsceneInstructionType.Stickman:
				cutsceneActors[(int)instruction.stickmanInfo.stickmanType].ExecuteInstruction(instruction);
				if(instruction.waitForFinish) {
					// A speech wait ends on a "complete" speech message; other stickman waits end
					// when the actor's executingCutsceneAction goes false.
					if(instruction.stickmanInfo.type == StickmanCutsceneAction.Speech) {
						_waitingForSpeech = true;
					} else {
						_waitingForStickman = true;
						_waitingStickman = cutsceneActors[(int)instruction.stickmanInfo.stickmanType];
					}
				}
				break;
		case CutsceneInstructionType.None:
			// This wait ends on an "instructionfinished" cutscene message or a FinishAction call.
			if(instruction.waitForFinish)  _waitingForActionFinished = true;
				break;
			
		}

		if(!string.IsNullOrEmpty(instruction.messengerInfo.key)) {
			Messenger.instance.Publish(instruction.messengerInfo.key,new Message(this, instruction.messengerInfo.message));
		}

		if(instruction.audioClip != null && !MainCamera.instance.skippingCutscene) {
			_audioSource.PlayOneShot(instruction.audioClip);
		}

		if(instruction.callMethods != null && instruction.callMethods.Count > 0) {
			EventDelegate.Execute(instruction.callMethods);
		}

		if(instruction.enable != null && instruction.enable.Count > 0) {
			foreach(GameObject go in instruction.enable) {
				if(go) {
					go.SetActive(true);
				} 
			}
		}

		// Disabling runs after enabling, so an object listed in both ends up inactive.
		if(instruction.disable != null && instruction.disable.Count > 0) {
			foreach(GameObject go in instruction.disable) {
				if(go) {
					go.SetActive(false);
				} 
			}
		}

		// FixedUpdate reads this increment to load the next instruction.
		instructionIndex++;
	}

	IEnumerator AnimatorSpecialSkip(Animator anim) {
		bool keepChecking = true;
		while(keepChecking) {
			// Polling stops once the camera leaves the cutscene or after the trigger fires once.
			keepChecking = MainCamera.instance.inCutscene;
			if(MainCamera.instance.skippingCutscene) {
				anim.SetTrigger("CutsceneSkip");
				keepChecking = false;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Marks no cutscene active, which halts stepping in FixedUpdate, and returns the timers and
	/// every actor and camera speed modifier to their defaults.
	/// </summary>
	public void Reset() {
		instructionIndex = 0;
		cutsceneTime = 0;
		instructionTime = 0;
		cutsceneIsActive = false;
		_currentCutscene = null;
		foreach(Stickman stickman in cutsceneActors) {
			if(stickman != null) stickman.cutsceneSpeedMod = 1;
		}
		MainCamera.instance.SetSpeedMod(1);
		cutsceneTrigger = false;
	}

	public void AddStickman(Stickman stickman, int index) {
		cutsceneActors[index] = stickman;
	}

	void OnDestroy() {
		instance = null;
		if(Messenger.instance) {
			Messenger.instance.Unsubscribe("loadlevel", OnLoadLevelMessage);
			Messenger.instance.Unsubscribe("cutscene", OnCutsceneMessage);
			Messenger.instance.Unsubscribe("speech", OnSpeechMessage);
		}
	}

	void OnCutsceneMessage(Message message) {
		if(message.message == "instructionfinished") {
			_waitingForActionFinished = false;
		} else {
			// Any other message text is taken as a cutscene name.
			StartCutscene(message.message);
		}
	}

	public void FinishAction(){
		_waitingForActionFinished = false;
	}

	void OnLoadLevelMessage(Message message) {
		// The message text is the name of the scene to load.
		SceneLoader.Load(message.message);
	}
	
	void OnSpeechMessage(Message message) {
		if(message.message == "complete") {
			_waitingForSpeech = false;
		}
	}

	public void ChangeStickmanMood(StickmanType stickman, StickmanVariant mood) {
		cutsceneActors[(int)stickman].SetStickman(mood, true);
	}

	public bool TryAddCutscene(Cutscene cutscene) {
		// Returns false and adds nothing when the cutscene is already listed.
		if(!cutscenes.Contains(cutscene)) {
			cutscenes.Add(cutscene);
			return true;
		}
		return false;
	}
}
