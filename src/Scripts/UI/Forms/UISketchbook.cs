/*
 * Runs the paged sketchbook screen: one tab per drawing type, pages of eight slots, and tools to
 * draw, edit, copy, delete and share the selected slot. Show (or ShowTutorial) sets the game time
 * scale to 0, slides the panel in with a TweenPosition and fills the tabs and entries. Hide plays
 * the tween backwards, and TweenFinished then deactivates the panel or moves on to level select.
 * Tab, page and selection state live here in currentTab, page and _selectedEntry, while the
 * drawings and each tab's saved selected index live in SaveGameManager. Most actions end in
 * RefreshPage or SetEntries, which renumber the entry widgets and reload their drawings, so state
 * must be set before either is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UISketchbook : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null while no sketchbook exists.
    /// </summary>
    public static UISketchbook instance;

    /// <summary>
    /// Zero-based page of eight slots. Slot indices on page p run from p*8 to p*8+7, so page 2
    /// shows slots 16 to 23.
    /// </summary>
    public int page;
    public DrawingType currentTab;
    public StickmanType stickmanType;
    public UISketchbookTab friendTab;
    public UISketchbookTab keyTab;
    public UISketchbookTab pickaxeTab;
    public UISketchbookTab stickmanTab;
    public UISketchbookTab swordTab;
    public UIButton previousButton;
    public UIButton nextButton;
    public UIButton doneButton;
    public List<UISketchBookEntry> entries;
    public UIButton[] toolButtons;
    public UIDropDown shareDropDown;
    public AudioClip deleteSuccess;
    public AudioClip deleteFail;
    public AudioClip copyOn;
    public AudioClip copyOff;
    public TweenScale shareBounce;
    public List<GameObject> realUI;
    public List<GameObject> tutorialUI;
    public GameObject background;

    /// <summary>
    /// Read by the field initializer, so it holds whatever SaveGameManager.instance was when this
    /// component was constructed, before Awake runs.
    /// </summary>
    private readonly SaveGameManager _saveGameManager = SaveGameManager.instance;
    private bool _visible = true;
    private bool _hiding;
    private TweenPosition _tweenPosition;
    /// <summary>
    /// Slot index that editing, deleting, copying and sharing act on. SetEntries sets it when the
    /// saved selection is on the shown page, and TrySelectEntry sets it on a tap.
    /// </summary>
    private short _selectedEntry;
    /// <summary>
    /// When on, the next tapped slot receives a copy of the selected drawing. Any tab change turns
    /// it off.
    /// </summary>
    private bool _copyMode;
    /// <summary>
    /// Set only by the done button in the SketchbookLevel scene. When it is set, TweenFinished
    /// loads level select instead of just deactivating the panel.
    /// </summary>
    private bool _levelSelectOnHide;
    private bool _keyCollected;
    private bool _swordCollected;
    private bool _pickaxeCollected;
    private UIConfirmDeleteDropDown _confirmDeleteDropDown;
    private bool _tutorial;

    public bool visible
    {
        get { return _visible; }
    }

    /// <summary>
    /// True only when the slide tween is fully back at its start, not while it is still moving.
    /// </summary>
    public bool hidden
    {
        get { return _tweenPosition.tweenFactor == 0; }
    }

    private void Awake()
    {
        instance = this;
        _tweenPosition = GetComponent<TweenPosition>();
        // The panel starts fully closed with the tween stopped, so it does not slide until Show or
        // ShowTutorial plays it.
        _tweenPosition.tweenFactor = 0;
        _tweenPosition.enabled = false;
        _confirmDeleteDropDown = GetComponentInChildren<UIConfirmDeleteDropDown>();
    }

    private void Start()
    {
        UIEventListener.Get(doneButton.gameObject).onClick += GameScreen.instance.HideSketchbook;
        if (SceneManager.GetActiveScene().name == "SketchbookLevel")
        {
            // This handler is added after HideSketchbook, and delegates run in the order they were
            // added. So the flag is set right after the hide starts, before the tween can finish
            // and reach TweenFinished.
            UIEventListener.Get(doneButton.gameObject).onClick += delegate(GameObject sender)
            {
                _levelSelectOnHide = true;
            };
        }
        // Includes inactive children, so entries hidden during the tutorial are still numbered and
        // filled.
        entries = new List<UISketchBookEntry>(GetComponentsInChildren<UISketchBookEntry>(true));
        RefreshPage();
    }

    /// <summary>
    /// Updates the page buttons, renumbers every entry widget for the current page and reloads
    /// their drawings through SetEntries.
    /// </summary>
    public void RefreshPage()
    {
        previousButton.gameObject.SetActive(page != 0);
        bool activeNext = true;
        // Find out if there are more entries in current tab.
        if (_saveGameManager.GetMaxNonEmptySlot(currentTab) < (page + 1) * 8)
        {
            // This branch runs when GetMaxNonEmptySlot is below the next page's first index. Next
            // then stays shown only if GetFirstEmptySlot is at or past that index. Example on page
            // 0: results of 7 and 8 give 7 < 8 and 8 >= 8, so next is shown.
            activeNext = _saveGameManager.GetFirstEmptySlot(currentTab, 0) >= (page + 1) * 8;
        }
        nextButton.gameObject.SetActive(activeNext);
        // Entries are numbered in list order from the page's first slot. SetEntries relies on the
        // same order when it walks the slots.
        short index = (short) (page * 8);
        foreach (UISketchBookEntry entry in entries)
        {
            entry.index = index;
            index++;
        }
        SetEntries();
    }

    /// <summary>
    /// Stores the tab in save data first, because the other Show overload reads currentTab back
    /// from there.
    /// </summary>
    public void Show(DrawingType tab, int openToPage = -1)
    {
        SaveGameManager.instance.saveData.selectedSketchbookTab = tab;
        Show(openToPage);
    }

    /// <summary>
    /// Opens the panel with only the tutorialUI objects active. The real tabs and entries are not
    /// refreshed until EndTutorial.
    /// </summary>
    public void ShowTutorial()
    {
        GameScreen.instance.SetTimeScale(0);
        // Marks the tutorial as seen and saves only on the first showing, so later calls do not
        // rewrite save data.
        if (! SaveGameManager.instance.saveData.sketchbookTutorialShown)
        {
            SaveGameManager.instance.saveData.sketchbookTutorialShown = true;
            SaveGameManager.instance.SaveGameData();
        }
        _tutorial = true;
        _visible = true;
        _hiding = false;
        gameObject.SetActive(true);
        _tweenPosition.PlayForward();
        foreach (GameObject obj in tutorialUI)
        {
            obj.gameObject.SetActive(true);
        }
        foreach (GameObject obj in realUI)
        {
            obj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Swaps back to the real UI and fills the tabs, entries and page as Show does, without
    /// replaying the slide or the show sound.
    /// </summary>
    public void EndTutorial()
    {
        _tutorial = false;
        foreach (GameObject obj in realUI)
        {
            obj.gameObject.SetActive(true);
        }
        foreach (GameObject obj in tutorialUI)
        {
            obj.gameObject.SetActive(false);
        }
        RefreshTabs();
        SetTabs();
        SetEntries();
        MatchPageToSelected();
        // The share button bounces only while sharing has been explained but the player has not
        // shared yet.
        shareBounce.enabled = SaveGameManager.instance.saveData.sharingExplained && !SaveGameManager.instance.saveData.hasShared;
    }

    /// <summary>
    /// A key, sword or pickaxe tab is shown when the player has drawings of that type or has
    /// collected its pencil. Without the pencil the tab is dimmed to 0.45 alpha, and SetEntries
    /// treats it as locked. Stickman and friend tabs are never hidden here.
    /// </summary>
    public void RefreshTabs()
    {
        _keyCollected = DLCManager.instance.collectedPencils.Contains(DrawingType.Key);
        _swordCollected = DLCManager.instance.collectedPencils.Contains(DrawingType.Sword);
        _pickaxeCollected = DLCManager.instance.collectedPencils.Contains(DrawingType.Pickaxe);
        if (_saveGameManager.keys.Count > 0 || _keyCollected)
        {
            keyTab.gameObject.SetActive(true);
            keyTab.SetAlpha(_keyCollected ? 1f : 0.45f);
        }
        else
        {
            keyTab.gameObject.SetActive(false);
        }
        if (_saveGameManager.swords.Count > 0 || _swordCollected)
        {
            swordTab.gameObject.SetActive(true);
            swordTab.SetAlpha(_swordCollected ? 1f : 0.45f);
        }
        else
        {
            swordTab.gameObject.SetActive(false);
        }
        if (_saveGameManager.pickaxes.Count > 0 || _pickaxeCollected)
        {
            pickaxeTab.gameObject.SetActive(true);
            pickaxeTab.SetAlpha(_pickaxeCollected ? 1f : 0.45f);
        }
        else
        {
            pickaxeTab.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets a time scale of 0, restores the saved tab and fills the tabs and entries before
    /// choosing the page.
    /// </summary>
    public void Show(int openToPage = -1)
    {
        GameScreen.instance.SetTimeScale(0);
        currentTab = SaveGameManager.instance.saveData.selectedSketchbookTab;
        _keyCollected = DLCManager.instance.collectedPencils.Contains(DrawingType.Key);
        _swordCollected = DLCManager.instance.collectedPencils.Contains(DrawingType.Sword);
        _pickaxeCollected = DLCManager.instance.collectedPencils.Contains(DrawingType.Pickaxe);
        _visible = true;
        _hiding = false;
        gameObject.SetActive(true);
        SetTabs();
        SetEntries();
        // Plays the show sound only when the panel was less than half open, so calling Show on an
        // already open sketchbook stays quiet.
        if (_tweenPosition.tweenFactor < 0.5f)
        {
            UISoundController.instance.PlayMenuShowSound(0);
        }
        _tweenPosition.PlayForward();
        // Only positive pages are used as given. Both 0 and the default -1 open the page that
        // holds the tab's selected drawing.
        if (openToPage > 0)
        {
            page = openToPage;
            RefreshPage();
        }
        else
        {
            MatchPageToSelected();
        }

        // Same visibility and dimming rule as RefreshTabs, using the collected flags read above.
        if (_saveGameManager.keys.Count > 0 || _keyCollected)
        {
            keyTab.gameObject.SetActive(true);
            keyTab.SetAlpha(_keyCollected ? 1f : 0.45f);
        }
        else
        {
            keyTab.gameObject.SetActive(false);
        }
        if (_saveGameManager.swords.Count > 0 || _swordCollected)
        {
            swordTab.gameObject.SetActive(true);
            swordTab.SetAlpha(_swordCollected ? 1f : 0.45f);
        }
        else
        {
            swordTab.gameObject.SetActive(false);
        }
        if (_saveGameManager.pickaxes.Count > 0 || _pickaxeCollected)
        {
            pickaxeTab.gameObject.SetActive(true);
            pickaxeTab.SetAlpha(_pickaxeCollected ? 1f : 0.45f);
        }
        else
        {
            pickaxeTab.gameObject.SetActive(false);
        }
        shareBounce.enabled = SaveGameManager.instance.saveData.sharingExplained && !SaveGameManager.instance.saveData.hasShared;
    }

    /// <summary>
    /// The _hiding guard keeps repeated calls from restarting the reverse tween or replaying the
    /// sound. Show and ShowTutorial clear it.
    /// </summary>
    public void Hide(bool skipSound = false)
    {
        if (!_hiding)
        {
            _hiding = true;
            // No hide sound plays when the panel is less than half open or when the caller asks to
            // skip it.
            if (!skipSound && _tweenPosition.tweenFactor > 0.5f)
            {
                UISoundController.instance.PlayMenuHideSound();
            }
            _tweenPosition.PlayReverse();
        }
    }

    /// <summary>
    /// Each tab selector leaves copy mode, highlights its tab, saves it as the selected tab and
    /// jumps to the page of that tab's selected drawing.
    /// </summary>
    public void SelectKey()
    {
        _copyMode = false;
        currentTab = DrawingType.Key;
        SetTabs();
        MatchPageToSelected();
    }

    public void SelectPickaxe()
    {
        _copyMode = false;
        currentTab = DrawingType.Pickaxe;
        SetTabs();
        MatchPageToSelected();
    }

    public void SelectSword()
    {
        _copyMode = false;
        currentTab = DrawingType.Sword;
        SetTabs();
        MatchPageToSelected();
    }

    public void SelectStickman()
    {
        _copyMode = false;
        currentTab = DrawingType.Stickman;
        SetTabs();
        MatchPageToSelected();
    }

    public void SelectFriend()
    {
        _copyMode = false;
        currentTab = DrawingType.Friend;
        SetTabs();
        MatchPageToSelected();
    }

    public void MatchPageToSelected()
    {
        int selected = 0;
        switch(currentTab)
        {
            case DrawingType.Key:
                selected = _saveGameManager.saveData.selectedKey;
                break;
            case DrawingType.Pickaxe:
                selected = _saveGameManager.saveData.selectedPickaxe;
                break;
            case DrawingType.Sword:
                selected = _saveGameManager.saveData.selectedSword;
                break;
            case DrawingType.Stickman:
                selected = _saveGameManager.saveData.selectedStickman;
                break;
            case DrawingType.Friend:
                selected = _saveGameManager.saveData.selectedFriend;
                break;
        }
        // Integer division gives the page. For example, a selected index of 13 opens page 1, which
        // holds slots 8 to 15.
        page = selected / 8;
        RefreshPage();
    }

    private void SetTabs()
    {
        keyTab.ToggleSelected(currentTab == DrawingType.Key);
        stickmanTab.ToggleSelected(currentTab == DrawingType.Stickman);
        swordTab.ToggleSelected(currentTab == DrawingType.Sword);
        pickaxeTab.ToggleSelected(currentTab == DrawingType.Pickaxe);
        friendTab.ToggleSelected(currentTab == DrawingType.Friend);
        // Saves only when the tab actually changed, so reselecting the current tab does not write
        // save data.
        if (SaveGameManager.instance.saveData.selectedSketchbookTab != currentTab)
        {
            SaveGameManager.instance.saveData.selectedSketchbookTab = currentTab;
            SaveGameManager.instance.SaveGameData();
        }
    }

    public void StartNewDrawing()
    {
        DrawingManager.instance.NewSketchbookDrawing(currentTab, _selectedEntry);
    }

    public void EditSelection()
    {
        DrawingManager.instance.EditSketchbookDrawing(currentTab, _selectedEntry);
    }

    /// <summary>
    /// Refuses with the fail sound when the tab holds one drawing or none, so the last drawing of a
    /// type cannot be deleted from here.
    /// </summary>
    public void ShowDeleteConfirm()
    {
        bool canDelete = false;
        switch (currentTab)
        {
            case DrawingType.Stickman:
                canDelete = _saveGameManager.stickmen.Count > 1;
                break;
            case DrawingType.Friend:
                canDelete = _saveGameManager.friends.Count > 1;
                break;
            case DrawingType.Pickaxe:
                canDelete = _saveGameManager.pickaxes.Count > 1;
                break;
            case DrawingType.Key:
                canDelete = _saveGameManager.keys.Count > 1;
                break;
            case DrawingType.Sword:
                canDelete = _saveGameManager.swords.Count > 1;
                break;
        }
        if (canDelete)
        {
            // The background blocks the rest of the sketchbook until DeleteConfirm or DeleteCancel
            // hides it along with the dropdown.
            background.SetActive(true);
            _confirmDeleteDropDown.Show(_saveGameManager.GetData(currentTab, _selectedEntry));
        }
        else
        {
            NGUITools.PlaySound(deleteFail);
        }
    }

    public void DeleteConfirm()
    {
        DeleteSelection();
        background.SetActive(false);
        _confirmDeleteDropDown.Hide();
    }

    public void DeleteCancel()
    {
        background.SetActive(false);
        _confirmDeleteDropDown.Hide();
    }

    public void DeleteSelection()
    {
        if (_saveGameManager.DeleteDrawing(currentTab, _selectedEntry))
        {
            // After a successful delete, the page follows the tab's selected index, but only if
            // that index lies outside the shown range. Example: on page 1 (slots 8 to 15), an
            // index of 3 moves to page 0, and a negative index is clamped to page 0.
            short index = _saveGameManager.GetIndexOfSelected(currentTab);
            if (index < page * 8 || index >= (page + 1) * 8)
            {
                page = (short)Mathf.Clamp(index / 8, 0, short.MaxValue);
            }
            RefreshPage();
            NGUITools.PlaySound(deleteSuccess);   
        }
        else
        {
            NGUITools.PlaySound(deleteFail);
        }
    }

    /// <summary>
    /// Shows the share dropdown behind the same blocking background used by the delete
    /// confirmation.
    /// </summary>
    public void ShareClicked()
    {
        background.SetActive(true);
        shareDropDown.Show();
    }

    public void HideShareDropDown()
    {
        background.SetActive(false);
        shareDropDown.Hide();
    }

    public void ShareSelection()
    {
        Debug.Log("ShareSelection");
        // Stops the share button's bounce and resets its scale so it is not left mid-bounce.
        shareBounce.gameObject.transform.localScale = Vector3.one;
        shareBounce.enabled = false;
        StartCoroutine(ShareSelectionAsync());
        // Earned as soon as sharing starts, before the share coroutine has finished.
        AchievementService.instance.EarnAchievement(GameAchievement.ShareADrawing);
    }

    public void ShareSelectionWithCommunity()
    {
        Debug.Log("ShareSelectionWithCommunity");
        shareBounce.gameObject.transform.localScale = Vector3.one;
        shareBounce.enabled = false;
        StartCoroutine(ShareSelectionCommunityAsync());
        AchievementService.instance.EarnAchievement(GameAchievement.ShareADrawing);
    }

    public IEnumerator ShareSelectionAsync()
    {
        GameScreen.instance.ShowSpinner();
        // Each item yielded by SharingService.Share is passed on, so the share steps run inside
        // this coroutine on this object. Failures reach ShareException, which shows an error
        // popup.
        foreach (object item in SharingService.instance.Share(SaveGameManager.instance.GetData(currentTab, _selectedEntry), ShareException))
        {
            yield return item;
        }
        GameScreen.instance.HideSpinner();
        HideShareDropDown();
        if (!SaveGameManager.instance.saveData.hasShared && SaveGameManager.instance.saveData.sharingExplained)
        {
            // Started on GameScreen rather than here, so it keeps running if this panel is
            // deactivated.
            GameScreen.instance.StartCoroutine(GameScreen.instance.FirstTimeShare());
        }
    }

    public IEnumerator ShareSelectionCommunityAsync()
    {
        GameScreen.instance.ShowSpinner();
        foreach (object item in SharingService.instance.ShareCommunity(SaveGameManager.instance.GetData(currentTab, _selectedEntry), ShareException))
        {
            yield return item;
        }
        GameScreen.instance.HideSpinner();
        HideShareDropDown();
        if (!SaveGameManager.instance.saveData.hasShared && SaveGameManager.instance.saveData.sharingExplained)
        {
            GameScreen.instance.StartCoroutine(GameScreen.instance.FirstTimeShare());
        }
    }

    public void VisitCommunity()
    {
        FileService.instance.OpenUrl("http://gallery.example/?filter="+currentTab);
    }

    public void ShareException(System.Exception exc)
    {
        GameScreen.instance.ShowErrorPopup();
    }

    /// <summary>
    /// Toggles copy mode with a matching sound and redraws the entries, so the selection marker
    /// turns green in copy mode and red otherwise.
    /// </summary>
    public void CopyMode()
    {
        _copyMode = !_copyMode;
        NGUITools.PlaySound(_copyMode ? copyOn : copyOff);
        SetEntries();
    }

    /// <summary>
    /// Clamps to the short range because page is cast to short. Whether more pages are offered is
    /// decided by the next-button visibility in RefreshPage.
    /// </summary>
    public void NextPage()
    {
        page = (short) Mathf.Clamp(page + 1, 0, short.MaxValue);
        RefreshPage();
    }
    
    public void PreviousPage()
    {
        // From page 0 this clamps back to 0, so the page never goes negative.
        page = (short)Mathf.Clamp(page - 1, 0, short.MaxValue);
        RefreshPage();
    }

    /// <summary>
    /// In copy mode, a tap copies the selected drawing into the tapped slot. Otherwise the tap
    /// selects that slot, and an empty slot opens a new drawing there.
    /// </summary>
    public void TrySelectEntry(short index)
    {
        if (_copyMode)
        {
            _copyMode = false;
            // Copy mode ends whether or not the copy succeeds. Only a successful copy saves
            // drawing data; a failure plays the fail sound.
            if (!_saveGameManager.CopyDrawing(currentTab, _selectedEntry, index))
            {
                NGUITools.PlaySound(deleteFail);
            }
            else
            {
                SaveGameManager.instance.SaveDrawingData();
            }
            // RefreshPage then redraws through SetEntries, which highlights the tab's saved
            // selection. If that saved slot is on the shown page, SetEntries sets _selectedEntry
            // back to it.
            _selectedEntry = index;
            RefreshPage();
        }
        else
        {
            // Records the choice both here and as the tab's saved selection, and checks whether
            // that slot holds a drawing.
            _selectedEntry = index;
            bool noData = false;
            switch (currentTab)
            {
                case DrawingType.Key:
                    _saveGameManager.saveData.selectedKey = index;
                    noData = !_saveGameManager.keys.ContainsKey(index);
                    break;
                case DrawingType.Pickaxe:
                    _saveGameManager.saveData.selectedPickaxe = index;
                    noData = !_saveGameManager.pickaxes.ContainsKey(index);
                    break;
                case DrawingType.Sword:
                    _saveGameManager.saveData.selectedSword = index;
                    noData = !_saveGameManager.swords.ContainsKey(index);
                    break;
                case DrawingType.Stickman:
                    _saveGameManager.saveData.selectedStickman = index;
                    noData = !_saveGameManager.stickmen.ContainsKey(index);
                    break;
                case DrawingType.Friend:
                    _saveGameManager.saveData.selectedFriend = index;
                    noData = !_saveGameManager.friends.ContainsKey(index);
                    break;
            }
            // Moves the marker without reloading any drawings. _copyMode is always false on this
            // path, so the marker is red.
            for (int i = 0; i < entries.Count; i++)
            {
                UISketchBookEntry entry = entries[i];
                if (entry.index == index)
                {
                    entry.selected.gameObject.SetActive(true);
                    entry.selected.color = _copyMode ? Color.green : Color.red;
                }
                else
                {
                    entry.selected.gameObject.SetActive(false);
                }
            }
            // Tapping an empty slot goes straight into drawing a new one for it.
            if (noData)
            {
                DrawingManager.instance.NewSketchbookDrawing(currentTab, index);
            }
        }
    }

    /// <summary>
    /// Reloads every entry for the current tab and page. It picks the tab's drawing dictionary,
    /// saved selection and lock state, hides the tool buttons when the tab is locked, then loads or
    /// clears each slot.
    /// </summary>
    public void SetEntries()
    {
        Dictionary<short, DrawingData> selectedDictonary = null;
        int selected = 0;
        bool locked = false;
        switch (currentTab)
        {
            case DrawingType.Key:
                selectedDictonary = _saveGameManager.keys;
                selected = _saveGameManager.saveData.selectedKey;
                // Key, pickaxe and sword tabs are locked until their pencil is collected. Stickman
                // and friend tabs are never locked.
                locked = !_keyCollected;
                break;
            case DrawingType.Pickaxe:
                selectedDictonary = _saveGameManager.pickaxes;
                selected = _saveGameManager.saveData.selectedPickaxe;
                locked = !_pickaxeCollected;
                break;
            case DrawingType.Sword:
                selectedDictonary = _saveGameManager.swords;
                selected = _saveGameManager.saveData.selectedSword;
                locked = !_swordCollected;
                break;
            case DrawingType.Stickman:
                selectedDictonary = _saveGameManager.stickmen;
                selected = _saveGameManager.saveData.selectedStickman;
                break;
            case DrawingType.Friend:
                selectedDictonary = _saveGameManager.friends;
                selected = _saveGameManager.saveData.selectedFriend;
                break;
        }
        // Slots are walked from the page's first index in entry order, matching the numbering that
        // RefreshPage set.
        short index = (short)(page * 8);
        for (int i = 0; i < toolButtons.Length; i++ )
        {
            toolButtons[i].gameObject.SetActive(!locked);
        }
        foreach (UISketchBookEntry entry in entries)
        {
            // A locked tab shows no selection marker and leaves _selectedEntry unchanged.
            if(entry.index == selected && !locked)
            {
                entry.selected.gameObject.SetActive(true);
                entry.selected.color = _copyMode ? Color.green : Color.red;
                _selectedEntry = entry.index;
            }
            else
            {
                entry.selected.gameObject.SetActive(false);
            }
            DrawingData data;
            // Slots with no stored drawing are cleared, so widgets reused from a previous page
            // never keep old drawings.
            if (selectedDictonary.TryGetValue(index, out data))
            {
                entry.LoadDrawingData(data, locked);
            }
            else
            {
                entry.ClearDrawing(locked);
            }
            index++;
        }
    }
    
    /// <summary>
    /// Acts only when a hide has finished. Completions of the show tween leave the panel as it is.
    /// </summary>
    public void TweenFinished()
    {
        if (_hiding)
        {
            _visible = false;
            _hiding = false;
            if (_levelSelectOnHide)
            {
                // The panel stays active here, because deactivating it would stop this coroutine
                // before the scene loads.
                StartCoroutine(GoToLevelSelect());
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    private IEnumerator GoToLevelSelect()
    {
        AnalyticsService.instance.TrackLevelCompleted();
        // Publishes the Flash message, which UIWhiteFlash subscribes to, then waits one second
        // before loading the scene.
        Messenger.instance.Publish("Flash", new Message(this, string.Empty));
        yield return new WaitForSeconds(1);
        SceneLoader.Load("LevelSelect");
    }

    private void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// When the app resumes while the panel is open outside the tutorial, re-reads the collected
    /// pencils and redraws the tab visibility and the entries.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (!paused && _visible && ! _tutorial)
        {
            RefreshTabs();
            SetEntries();
        }
    }
}
