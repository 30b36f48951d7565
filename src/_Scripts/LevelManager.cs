using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Manages all objects associated with the LevelSelect scene.
/// </summary>
public class LevelManager : MonoBehaviour {
	/// <summary>
	/// If this is true, ignore the usual lock
	/// mechanism on the level select. Good for testing.
	/// </summary>
	public bool maxPageOverride = false;
	
	/// <summary>
	/// If this is true, we are jumping straight from level 6 to level 9
	/// </summary>
	public bool justUnlockedTest = false;
	
	/// <summary>
	/// A static variable used to keep track of the transition between scenes.
	/// </summary>
	public static bool justUnlocked = false;
	
	
	/// <summary>
	/// A reference to the Book animator.
	/// </summary>
	private Animator _book;
	
	
	/// <summary>
	/// Array of renderers correlating to the level beads
	/// that go on the bookmark.
	/// </summary>
	public SkinnedMeshRenderer[] bookmarkBeads;
	
	/// <summary>
	/// The page unlock sound effect.
	/// </summary>
	public AudioClip pageMergeSound;
	
	/// <summary>
	/// The material used for when a Color Buddy has been collected.
	/// </summary>
	public Material colorBuddyActive;
	
	/// <summary>
	/// The material used for when a Heart Crystal has been collected.
	/// </summary>
	public Material heartActive;
	
	/// <summary>
	/// The material used for when a Puzzle Piece has been collected.
	/// </summary>
	public Material puzzleActive;
	
	/// <summary>
	/// The material used for when a Stickman has been unlocked/collected.
	/// </summary>
	public Material stickmanActive;
	
	/// <summary>
	/// The material used for when a Color Buddy has not yet been collected.
	/// </summary>
	public Material colorBuddyInactive;
	
	/// <summary>
	/// The material used for when a Heart Crystal has not yet been collected.
	/// </summary>
	public Material heartInactive;
	
	/// <summary>
	/// The material used for when a Puzzle Piece has not yet been collected.
	/// </summary>
	public Material puzzleInactive;
	
	/// <summary>
	/// The material used for when a Stickman has not yet been unlocked/collected.
	/// </summary>
	public Material stickmanInactive;
	
	
	/// <summary>
	/// The button object for starting a level.
	/// </summary>
	public UIButton startButton;
	
	/// <summary>
	/// The asset for the level lock.
	/// </summary>
	public UITexture startLock;
	
	/// <summary>
	/// The button to go to a previous level.
	/// </summary>
	public UIButton left;
	
	/// <summary>
	/// The button to go to a next level.
	/// </summary>
	public UIButton right;
	
	
	
	/// <summary>
	/// A list of the beads that are always 
	/// shown in a level's bookmark.
	/// </summary>
	public List<BeadInfo> currentBeads;
	
	/// <summary>
	/// This is set to true if we want to redraw the current beads.
	/// </summary>
	public bool updateBeadsTrigger;
	
	
	/// <summary>
	/// The page game objects to be used.
	/// </summary>
	public GameObject[] pages;
	
	/// <summary>
	/// The page merge gameobject.
	/// </summary>
	public GameObject pageMerge;
	
	/// <summary>
	/// The page merge renderer.
	/// </summary>
	public SkinnedMeshRenderer pageMergeRenderer;
	
	/// <summary>
	/// The particles for when a page is unlooked/merges.
	/// </summary>
	public GameObject pageMergeParticles;
	
	/// <summary>
	/// The purchase screen.
	/// </summary>
	public UIPurchaseScreen purchaseScreen;
	
	/// <summary>
	/// The page flip sounds effects.
	/// </summary>
	public AudioClip[] pageFlips;
	
	
	/// <summary>
	/// The selected page (what we can see).
	/// </summary>
	public int selectedPage = 1;
	
	/// <summary>
	/// The minimum page reached.
	/// </summary>
	public int minPage = 1;
	
	/// <summary>
	/// The maximum page reached.
	/// </summary>
	public int maxPage = 10;
	
	/// <summary>
	/// The prefix of the page animation names.
	/// </summary>
	public string pageAnimString = "LevelSelect2_Page";
	
	
	/// <summary>
	/// Called by Unity to start the object up.
	/// </summary>
	private IEnumerator Start(){
		// start by getting the necessary components
		_book = GameObject.Find("Book").GetComponentInChildren< Animator >();
		
		// setup the max page
		if (maxPageOverride == false){
			// see if the evil one has been defeated
			if (SaveGameManager.instance.saveData.evilDefeated ){			
				// Beating the evil one unlocks page 9 whatever levelsUnlocked holds. Otherwise the
				// save value is clamped to pages 1–8.
				maxPage = 9;
			}else{
				maxPage = Mathf.Clamp( SaveGameManager.instance.saveData.levelsUnlocked, 1, 8);
			}
		}
		// With the override off, the clamp already keeps this at 1 or more, so this only catches
		// an inspector value below 1. It also rewrites the save.
		if (maxPage < 1){
			maxPage = 1;
			SaveGameManager.instance.saveData.levelsUnlocked = 1;
		}
		//hackjob for wp8
		if (maxPage > 9){
			maxPage = 9;
		}
		
		// setup the selected page
		selectedPage = SaveGameManager.instance.saveData.lastLevel;
		
		// if we did a just unlocked scene, set that up.
		if (justUnlockedTest == true || justUnlocked == true){
			// set it to the new page we unlocked that needs to be shown
			selectedPage = maxPage;
			
			// set up the merge renderer to let a cool animation sequence play
			pageMerge.SetActive(true);
			// Page numbers start at 1 while the array is zero-based, so pages needs at least
			// maxPage entries.
			SkinnedMeshRenderer pageRenderer = pages[selectedPage - 1].GetComponent< SkinnedMeshRenderer >();
			pageMergeRenderer.materials = pageRenderer.materials;
			// Pages 1–3 get both texture axes flipped on the first two materials. The merge
			// renderer therefore needs at least two materials.
			if (selectedPage < 4){
				pageMergeRenderer.materials[0].mainTextureScale = new Vector2(-1, -1);
				pageMergeRenderer.materials[1].mainTextureScale = new Vector2(-1, -1);
			}
			
			// set up the animation to play
			maxPage--;
			selectedPage = maxPage;
			if (selectedPage > 1){
				_book.Play(pageAnimString + selectedPage.ToString());
			}
			Camera.main.GetComponent< Animator >().Play("camera_levelselectdescend");
			// Hiding the game screen also holds the ad wait loop below until JustUnlockedPage
			// turns the screen back on.
			GameScreen.instance.gameObject.SetActive(false);
			
			// reset the merge
			justUnlocked = false;
			StartCoroutine(JustUnlockedPage());
		}
		
		SetMusic();
		CorrectUI();
		GetBeadInfo();
		
		// disable all the pages that should not be active
		for (int i = maxPage; i < pages.Length; ++i){
			pages[i].SetActive(false);
		}
		
		while (GameScreen.instance.gameObject.activeInHierarchy == false){
			yield return null;
		}
		GameScreen.instance.TryShowAd(0f);
		
		// clean up the garbage
		System.GC.Collect();
	}
	
	
	
	private IEnumerator JustUnlockedPage(){
		// The volume is captured before muting, and the fade at the end restores exactly this
		// level.
		float originalVolume = MusicController.instance.masterVolume;
		MusicController.instance.SetVolume(0);
		// Timeline: particles at 5 s, merge audio off at 5.25 s, merge hidden and page shown at 7
		// s, fade-in from 8 s.
		yield return new WaitForSeconds(5);
		
		pageMergeParticles.SetActive(true);
		AudioSource.PlayClipAtPoint(pageMergeSound, Camera.main.transform.position);
		yield return new WaitForSeconds(0.25f);
		
		pageMerge.GetComponent< AudioSource >().enabled = false;
		yield return new WaitForSeconds(1.75f);
		
		pageMerge.SetActive(false);
		GameScreen.instance.gameObject.SetActive(true);
		maxPage++;
		selectedPage++;
		
		SetMusic();
		CorrectUI();
		GetBeadInfo();
		
		pages[selectedPage - 1].SetActive(true);
		
		yield return new WaitForSeconds(1f);
		float volume = 0;
		while (volume < originalVolume){
			// The fade reaches the original volume in about 5 seconds, for example 0.8 rises by
			// 0.16 per second. An original volume of 0 skips the loop.
			volume += Time.deltaTime * originalVolume / 5;
			if (volume > originalVolume){
				volume = originalVolume;
			}
			MusicController.instance.SetVolume(volume);
			yield return null;
		}
	}
	
	
	
	/// <summary>
	/// Starts the game.
	/// </summary>
	public void StartGame(){
		// save the selected level
		SaveGameManager.instance.saveData.lastLevel = selectedPage;
		// Data is saved before the delayed load so the chosen level is kept.
		SaveGameManager.instance.SaveGameData();
		SaveGameManager.instance.SaveDrawingData();
		
		// load the scene
		StartCoroutine(WaitToStartScene(0.2f));
	}
	
	/// <summary>
	/// Waits to start the scene.
	/// </summary>
	/// <param name="time">The seconds to wait before loading the scene.</param>
	public IEnumerator WaitToStartScene(float time){
		yield return new WaitForSeconds(time);
		
		// Any page above 8 loads the credits instead of a level.
		if (selectedPage > 8){
			SceneLoader.Load("Credits");
		}else{
			// Scene names follow the pattern "Level " plus the page number, so "Level 1" to "Level
			// 8" must exist.
			SceneLoader.Load("Level " + selectedPage);
		}
	}
	
	/// <summary>
	/// Called once per frame.
	/// </summary>
	public void Update(){
		// Setting the flag redraws the beads once on the next frame; it is cleared so the redraw
		// does not repeat.
		if (updateBeadsTrigger){
			SetBeads();
			updateBeadsTrigger = false;
		}
	}
	
	
	
	/// <summary>
	/// Shows the unlock screen.
	/// </summary>
	public void ShowPurchaseScreen(){
		purchaseScreen.Show();
	}
	
	
	/// <summary>
	/// Advances the page by one.
	/// </summary>
	public void AdvancePage(){
		if (selectedPage < maxPage){
			selectedPage++;
			CorrectUI();
			SetMusic();
			// The integer Random.Range excludes its upper bound, so every clip can be picked.
			// pageFlips must not be empty.
			NGUITools.PlaySound(pageFlips[Random.Range(0, pageFlips.Length)]);
		}
	}
	
	
	/// <summary>
	/// Regresses the page by one.
	/// </summary>
	public void RegressPage(){
		if (selectedPage > minPage){
			selectedPage--;
			CorrectUI();
			SetMusic();
			NGUITools.PlaySound(pageFlips[Random.Range(0, pageFlips.Length)]);
		}
	}
	
	
	/// <summary>
	/// Corrects the user interface.
	/// </summary>
	public void CorrectUI(){
		if (_book){
			_book.SetInteger("Page", selectedPage);
		}
		startLock.gameObject.SetActive(false);
		startButton.isEnabled = true;
		if (left && right){
			if (selectedPage >= maxPage){
				right.isEnabled = false;
			}else{
				right.isEnabled = true;
			}
			if (selectedPage <= minPage){
				left.isEnabled = false;
			}else{
				left.isEnabled = true;
			}
		}
		
		// get the bead information
		StartCoroutine("GetBeadInfoDelay");
	}
	
	/// <summary>
	/// Sets the current beads.
	/// </summary>
	public void SetBeads(){
		// sort the bead information by bead type
		currentBeads.Sort(delegate(BeadInfo a, BeadInfo b){
			// The comparer is reversed, so higher CollectibleType values sort first. Bead order
			// depends on the enum order.
			if (a.type < b.type){
				return 1;
			}else if (a.type == b.type){
				return 0;
			}else{
				return -1;
			}
		});
		
		// set up the bookmark beads depending on the type of level
		if (selectedPage == 8){
			// everything is off except for the last bead
			SkinnedMeshRenderer bead = bookmarkBeads[bookmarkBeads.Length - 1];
			bead.enabled = true;
			if (SaveGameManager.instance.saveData.friendSaved){
				bead.material = stickmanActive;
			}else{
				bead.material = stickmanInactive;
			}
			
			// turn off the other beads
			for (int i = bookmarkBeads.Length - 2; i >= 0; --i){
				bookmarkBeads[i].enabled = false;
			}
		}else{
			// set up the active beads depending on the list drawn
			for (int i = bookmarkBeads.Length - 1; i >= 0; --i){
				// Bead i is shown only when the list has an entry at i, and the extra renderers
				// are turned off. Types not named in the switches keep their previous material.
				bookmarkBeads[i].enabled = currentBeads.Count > i;
				if (bookmarkBeads[i].enabled){
					if (currentBeads[i].active){
						switch (currentBeads[i].type){
							case CollectibleType.ColorBuddy:
								bookmarkBeads[i].material = colorBuddyActive;
								break;
							case CollectibleType.HeartPiece:
								bookmarkBeads[i].material = heartActive;
								break;
							case CollectibleType.PuzzlePiece:
								bookmarkBeads[i].material = puzzleActive;
								break;
						}
					}else{
						switch (currentBeads[i].type){
							case CollectibleType.ColorBuddy:
								bookmarkBeads[i].material = colorBuddyInactive;
								break;
							case CollectibleType.HeartPiece:
								bookmarkBeads[i].material = heartInactive;
								break;
							case CollectibleType.PuzzlePiece:
								bookmarkBeads[i].material = puzzleInactive;
								break;
						}
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Gets the bead info.
	/// </summary>
	private IEnumerator GetBeadInfoDelay(){
		yield return new WaitForSeconds(0.5f);
		GetBeadInfo();
	}
	
	/// <summary>
	/// Gets the bead info.
	/// </summary>
	private void GetBeadInfo(){
		// get the save data a little quick
		SaveGameManager save = SaveGameManager.instance;
		// Pages 1–7 build five beads. Page 8 and above get an empty list.
		if (selectedPage < 8){
			// if we have a page from 1-7, then it's easy
			currentBeads = new List<BeadInfo>();
			
			// set up some variables for the page so it's easy
			ColorBuddyID id1 = (ColorBuddyID)System.Enum.Parse(typeof(ColorBuddyID), "Level" + selectedPage.ToString() + "x1");
			ColorBuddyID id2 = (ColorBuddyID)System.Enum.Parse(typeof(ColorBuddyID), "Level" + selectedPage.ToString() + "x2");
			EpicColor myColorBuddy1 = Constants.GetColorBuddyFromID(id1);
			EpicColor myColorBuddy2 = Constants.GetColorBuddyFromID(id2);
			LevelID myLevel = (LevelID)System.Enum.Parse(typeof(LevelID), "Level" + selectedPage.ToString());
			PuzzlePieceID id3 = (PuzzlePieceID)System.Enum.Parse(typeof(PuzzlePieceID), "Level" + selectedPage.ToString() + "x1");
			PuzzlePieceID id4 = (PuzzlePieceID)System.Enum.Parse(typeof(PuzzlePieceID), "Level" + selectedPage.ToString() + "x2");
			
			// add the color buddies
			currentBeads.Add(new BeadInfo(){ active = save.saveData.collectedColorBuddies.Contains(myColorBuddy1), type = CollectibleType.ColorBuddy });
			currentBeads.Add(new BeadInfo(){ active = save.saveData.collectedColorBuddies.Contains(myColorBuddy2), type = CollectibleType.ColorBuddy });
			currentBeads.Add(new BeadInfo(){ active = save.saveData.collectedHeartCrystals.Contains(myLevel), type = CollectibleType.HeartPiece });
			currentBeads.Add(new BeadInfo(){ active = save.saveData.collectedPuzzlePieces.Contains(id3), type = CollectibleType.PuzzlePiece });
			currentBeads.Add(new BeadInfo(){ active = save.saveData.collectedPuzzlePieces.Contains(id4), type = CollectibleType.PuzzlePiece });
		}else{
			currentBeads = new List<BeadInfo>();
		}
		
		// set the bead information
		SetBeads();
	}
	
	
	/// <summary>
	/// Backs to the main menu.
	/// </summary>
	public void Back(){
		SaveGameManager.instance.saveData.lastLevel = selectedPage;
		SaveGameManager.instance.SaveGameData();
		StartCoroutine(WaitToLoadTitleScreen());
	}
	
	public IEnumerator WaitToLoadTitleScreen(){
		yield return new WaitForSeconds(0.5f);
		SceneLoader.Load("TitleScreen");
	}
	
	
	public void SetMusic(){
		// Music entries 8–16 line up with pages 1–9. Page 3 queues entry 10 and dequeues the rest;
		// a page outside 1–9 queues none.
		int startIndex = 8;
		int endIndex = 16;
		int activeIndex = startIndex + (selectedPage - 1);
		for (int i = startIndex; i <= endIndex; ++i){
			if (i == activeIndex){
				MusicController.instance.QueueMusic((MusicQueue)i);
			}else{
				MusicController.instance.DequeueMusic((MusicQueue)i);
			}
		}
	}
}
