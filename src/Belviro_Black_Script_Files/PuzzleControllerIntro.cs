using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A simple class to take care of the level intro.
/// </summary>
public class PuzzleControllerIntro : MonoBehaviour{
	/// <summary>
	/// A target to search for friends.
	/// </summary>
	public GameObject bookTarget;
	
	/// <summary>
	/// The friend pencil to check.
	/// </summary>
	public CollectPencil friendPencil;
	
	public TextAsset easterEgg;
	
	private EvilFriend _evilFriend;
	
	private Animator _inkWellAnimator;
	private ParticleGroup _paperShreds;
	
	/// <summary>
	/// When the controller is initialized.
	/// </summary>
	private void Start(){
		// The friend handlers below use this reference without a check, so an EvilFriend must
		// exist in the scene before any "friend" message arrives.
		_evilFriend = FindObjectOfType< EvilFriend >();
		_paperShreds = GameObject.Find("PaperShreds").GetComponent< ParticleGroup >();
		_inkWellAnimator = GameObject.Find("InkSpillGroup").GetComponent< Animator >();
		
		// These three channel names must match the Unsubscribe calls in OnDestroy.
		Messenger.instance.Subscribe("player", OnPlayerMessage);
		Messenger.instance.Subscribe("friend", OnFriendMessage);
		Messenger.instance.Subscribe("toggleactive", OnToggleMessage);
	}
	
	
	/// <summary>
	/// Used to handle the player doing things.
	/// </summary>
	/// <param name="message">The message received.</param>
	private void OnPlayerMessage(Message message){
		switch (message.message){
			case "stickmanset":
				Messenger.instance.Publish("cutscene", new Message(this, "IntroNameCutscene"));
				break;
			case "jump":
				Player.instance.SetYWalking(false);
				Player.instance.rigidbody.AddForce(new Vector3(10, 20, 0), ForceMode.Impulse);
				break;
			case "jump2":
				{
					float distance = Vector3.Distance(bookTarget.transform.position, Player.instance.transform.position);
					// Normalizing and then scaling by the distance gives back the raw offset, so
					// the sideways impulse grows with distance. A target 8 units away gives a
					// horizontal push of 8. The y value is then overwritten so the jump height
					// stays fixed whatever the height difference.
					Vector3 direction = (bookTarget.transform.position - Player.instance.transform.position).normalized * distance;
					direction.y = 20;
					Player.instance.rigidbody.AddForce(direction, ForceMode.Impulse);
					Player.instance.Shrink(2.5f, false);
				}
				break;
		}
	}
	
	
	/// <summary>
	/// Used to handle the friend doing things.
	/// </summary>
	/// <param name="message">The message received.</param>
	private void OnFriendMessage(Message message){
		switch (message.message){
			case "stickmanset":
				Messenger.instance.Publish("cutscene", new Message(this, "IntroFriendJumpCutscene"));
				break;
			case "jump":
				_evilFriend.SetYWalking(false);
				_evilFriend.rigidbody.AddForce(new Vector3(5, 20, -3.5f), ForceMode.Impulse);
				break;
			case "jump2":
				{
					float distance = Vector3.Distance(bookTarget.transform.position, _evilFriend.transform.position);
					Vector3 direction = (bookTarget.transform.position - _evilFriend.transform.position).normalized * distance;
					direction.y = 20;
					_evilFriend.rigidbody.AddForce(direction, ForceMode.Impulse);
					// The second Shrink argument is true here and false for the player.
					_evilFriend.Shrink(2.5f, true);
				}
				break;
			case "makeevil":
				_evilFriend.MakeEvil();
				break;
		}
	}
	
	
	/// <summary>
	/// Used to handle the toggling of things.
	/// </summary>
	/// <param name="message">The message received.</param>
	private void OnToggleMessage(Message message){
		switch (message.message){
			case "inkwell":
				_inkWellAnimator.enabled = true;
				break;
			case "papershreds":
				_paperShreds.playTrigger = true;
				break;
		}
	}
	
	
	/// <summary>
	/// When the controller is destroyed.
	/// </summary>
	private void OnDestroy(){
		// The Unity object check skips unsubscribing when the messenger has already been
		// destroyed, as can happen while the scene unloads.
		if (Messenger.instance){
			Messenger.instance.Unsubscribe("player", OnPlayerMessage);
			Messenger.instance.Unsubscribe("friend", OnFriendMessage);
			Messenger.instance.Unsubscribe("toggleactive", OnToggleMessage);
		}
	}
	
	
	/// <summary>
	/// Starts the coroutine to check if the player is moving.
	/// </summary>
	public void StartCheckForMovement(){
		StartCoroutine(CheckForMovement());
	}
	/// <summary>
	/// See if the player moved 2 seconds after the disclaimer message box.
	/// If they haven't, we show a message to encourage them to move.
	/// </summary>
	private IEnumerator CheckForMovement(){
		// after 2 seconds, see if the player moved a bit
		Vector3 playerStart = Player.instance.transform.position;
		yield return new WaitForSeconds(2.0f);
		// Movement is the straight-line distance from the spot recorded before the wait. Walking
		// away and back within the two seconds counts as not moved.
		bool playerMoved = Vector3.Distance(Player.instance.transform.position, playerStart) > 2.0f;
		if (playerMoved == false){
			// encourage the player to move
			Player.instance.audioSource.PlayOneShot(Player.instance.monologue);
			Player.instance.speechBubble.SetTextKey("IntroTouchScreen", 36);
			Player.instance.speechBubble.Show(-1);
			yield return new WaitForSeconds(1.5f);
			
			// hide once the player has moved
			while (playerMoved == false){
				playerMoved = Vector3.Distance(Player.instance.transform.position, playerStart) > 2.0f;
				if (playerMoved){
					Player.instance.speechBubble.Hide();
				}
				yield return null;
			}
		}
		
		// after 6 seconds, check to see if the player is stuck looking for the pencil
		yield return new WaitForSeconds(6.0f);
		// A missing pencil reference counts as found, so the reminder sequence is skipped
		// entirely.
		bool pencilFound = !friendPencil || friendPencil.pickedUp;
		if (pencilFound == false){
			// have the player say a text to encourage them to move onto the next paragraph
			Player.instance.audioSource.PlayOneShot(Player.instance.monologue);
			Player.instance.speechBubble.SetTextKey("BluePencil", 32);
			Player.instance.speechBubble.Show(-1);
			yield return new WaitForSeconds(1.5f);
			
			// turn the speech bubble off in a little while if they haven't scrolled down
			float timer = 0;
			float hideTimer = 7;
			float nextSpeech = 12;
			int impatientText = 0;
			// If the collected secret stickmen already contain this entry, the escalating lines
			// and the reward are skipped. The loop then only waits for the pencil.
			bool secretRewarded = SaveGameManager.instance.saveData.collectedSecretStickmen.Contains("Derp");
			while (pencilFound == false){
				timer += Time.deltaTime;
				pencilFound = !friendPencil || friendPencil.pickedUp;
				if (pencilFound){
					Player.instance.speechBubble.Hide();
					yield return null;
				}
				
				if (secretRewarded == false){
					if (impatientText <= 5){
						if (timer > hideTimer && Player.instance.speechBubble.visible){
							Player.instance.speechBubble.Hide();
						}
						// The first line shows at 12 s and the bubble is hidden once the timer
						// passes 7 s. Each later line comes 12 s after the previous one and is
						// hidden 5 s before the next, for example shown at 24 s and hidden at 31
						// s.
						if (timer > nextSpeech){
							switch (impatientText){
								case 0:
									Player.instance.speechBubble.SetTextKey("BluePencilDraw", 40);
									Player.instance.audioSource.PlayOneShot(Player.instance.monologue);
									break;
								case 1:
									Player.instance.speechBubble.SetTextKey("WalkBluePencil", 48);
									Player.instance.audioSource.PlayOneShot(Player.instance.monologue);
									break;
								case 2:
									Player.instance.speechBubble.SetTextKey("LetsGo", 48);
									Player.instance.audioSource.PlayOneShot(Player.instance.monologue);
									break;
								case 3:
									Player.instance.speechBubble.SetTextKey("LetsGo", 48);
									Player.instance.audioSource.PlayOneShot(Player.instance.monologue);
									break;
								case 4:
									Player.instance.speechBubble.SetTextKey("SeriouslyDude", 48);
									Player.instance.audioSource.PlayOneShot(Player.instance.monologue);
									break;
								case 5:
									Player.instance.speechBubble.SetTextKey("FineTakeThis", 48);
									Player.instance.audioSource.PlayOneShot(Player.instance.monologue);
									break;
							}
							Player.instance.speechBubble.Show(-1);
							// After the sixth line, nextSpeech is not advanced, so the else branch
							// measures from 72 s. It hides the bubble after 75 s and gives the
							// reward after 76 s.
							if (impatientText != 5){
								nextSpeech += 12;
								hideTimer = nextSpeech - 5;
							}
							impatientText++;
						}
					}else{
						if (timer > nextSpeech + 3){
							if (Player.instance.speechBubble.visible){
								Player.instance.speechBubble.Hide();
							}
							
							if (timer > nextSpeech + 4){
								// Setting this flag stops the reward being given again. The loop
								// keeps running until the pencil is picked up.
								secretRewarded = true;
								GameScreen.instance.GiveSecretStickman(easterEgg);
							}
						}
					}
				}
				
				yield return null;
			}
		}
	}
}
