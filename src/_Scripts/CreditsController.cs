/*
 * Plays the credits as a series of CreditsScene objects, either all scheduled from Start by the
 * delays in times or stepped one at a time by "advance" messages on the "credits" channel.
 * PlayScene waits and then calls PlaySceneImmediate, which shows the scene, points a scene camera
 * at a render texture, moves the audio listener and turns the book's page. A delayed coroutine
 * then hides the previous scene. The first index past the last scene reveals the scrolling
 * credits, and a "textfinished" message closes the book and returns to the title screen.
 */
using UnityEngine;
using System.Collections;
using Random = UnityEngine.Random;

public class CreditsController : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so CreditsStickman can read friendIsAlive through it in its own Start.
	/// </summary>
	public static CreditsController instance;
	public RuntimeAnimatorController controller;
	public AudioListener audioListener;

	public Transform chefPrefab;
	public Transform minerPrefab;
	public Transform scientistPrefab;
	public Transform fishermanPrefab;
	public Transform farmerPrefab;

	public Animator bookAnim;
	public Animator camAnim;

	public GameObject creditsContainer;
	public GameObject theEnd;
	public Animator glowAnim;

	public bool friendIsAlive;

	public Camera[] sceneCameras;

	public float disableDelay = 3;

	public int instructionIndex = 0;
	public int cameraIndex = 0;
	
	public CreditsScene[] scenes;
	/// <summary>
	/// Needs at least one entry per scene; an extra entry past the last scene schedules the end
	/// step that reveals creditsContainer.
	/// </summary>
	public float[] times;

	public bool advanceWithMessages = false;

	public bool compoundStartTimes;
	private float _compoundedTime;

	public RenderTexture[] textures;

	public bool finished;

	void Awake() {
		instance = this;
		friendIsAlive = SaveGameManager.instance.saveData.friendSaved;
	}

	void Start () {
		if(times.Length < scenes.Length) {
			throw new UnityException("Number of scenes and number of timestamps don't match!");
		}
		if(!advanceWithMessages) PlayScenes();

		if(Messenger.instance) Messenger.instance.Subscribe("credits",OnCreditsMessage);

		bookAnim.speed = 0.5f;
		Time.timeScale = 1;
	}

	public void PlayScenes() {
		for(int i = 0; i < times.Length; i++) {
			StartCoroutine(PlayScene(i));
		}
	}

	public IEnumerator PlayScene(int index) {
		if(!finished) {
			if(compoundStartTimes) {
				// Example with times {2, 4}: scene 0 plays at 3.5s and scene 1 at 5.5s, and scene
				// 1 gets a camera "Next" trigger one second earlier. Each coroutine runs to its
				// first yield inside the PlayScenes loop, so the running sum is built in index
				// order.
				if(_compoundedTime == 0) {
					_compoundedTime += 3.5f;
				}
				float delay = _compoundedTime;
				_compoundedTime += times[index];
				yield return new WaitForSeconds(delay-1f);
				if(index > 0 && camAnim) {
					camAnim.SetTrigger("Next");
				}
				yield return new WaitForSeconds(1f);
			} else {
				yield return new WaitForSeconds(times[index]); 
			}
			PlaySceneImmediate(index);
		}
	}

	void PlaySceneImmediate(int index) {
		if(scenes.Length > index) {
			// Cameras are reused round-robin; with two cameras, scene 3 gets camera 1 and texture
			// 3 % textures.Length.
			cameraIndex = index % sceneCameras.Length;
			scenes[index].gameObject.SetActive(true);
			scenes[index].Play();
			audioListener.transform.position = scenes[index].transform.position;
			sceneCameras[cameraIndex].enabled = true;
			if(index > 0) {
				bookAnim.speed = 1;
				instructionIndex++;
				if(sceneCameras[cameraIndex]) {
					sceneCameras[cameraIndex].targetTexture = textures[index%textures.Length];
				}
				StartCoroutine(DisablePreviousScene(index, cameraIndex));
				bookAnim.SetTrigger("Next");

			} else {
				bookAnim.enabled = true;
				glowAnim.enabled = true;
				instructionIndex++;
			}
		} else {
			finished = true;
			instructionIndex++;
			creditsContainer.SetActive(true);

			bookAnim.SetTrigger("Next");
		}
	}

	IEnumerator DisablePreviousScene(int index, int cameraIndex) {
		yield return new WaitForSeconds(disableDelay);
		scenes[index-1].gameObject.SetActive(false);
		// With two cameras, (cameraIndex + 1) % 2 is the camera the previous scene used; for
		// example, scene 3 on camera 1 turns off camera 0.
		sceneCameras[(cameraIndex + 1) % sceneCameras.Length].enabled = false;
	}

	void OnCreditsMessage(Message m) {
		if(m.message == "advance") {
			// instructionIndex rises once per PlaySceneImmediate call, so each "advance" plays the
			// next scene, and the call one past the last scene reveals the credits.
			PlaySceneImmediate(instructionIndex);
		}
		if(m.message == "textfinished") {
			StartCoroutine(CloseBook());
		}
	}

	IEnumerator CloseBook() {
		// The camera moves first, the book and glow close a second later, the end card appears
		// four seconds after that, and the title screen loads three seconds later.
		camAnim.SetTrigger("Next");
		yield return new WaitForSeconds(1);
		bookAnim.speed = 0.5f;
		bookAnim.SetTrigger("Next");
		glowAnim.SetTrigger("Next");
		yield return new WaitForSeconds(4);
		theEnd.SetActive(true);
		yield return new WaitForSeconds(3);
		SceneLoader.Load("TitleScreen");

	}
}
