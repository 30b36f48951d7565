/*
 * A pencil pickup for one DrawingType. Its material is loaded by type, and it removes itself at
 * start if that type was already collected. When collection finishes it records the pencil, shows
 * first-time popups, checks the DLC all-items achievement, refreshes the UI, starts the drawing
 * for the new pencil and runs the onCollected delegates. It then publishes "Destroy"+type on the
 * "CollectPencil" channel, and other pencils of the same type remove themselves 0.5 seconds later.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[SelectionBase]
public class CollectPencil : Collectible
{
    public DrawingType type;
    public bool destroyIfCollected = true;
    private MeshRenderer _meshRenderer;

    public List<EventDelegate> onCollected = new List<EventDelegate>();

    protected override void Awake()
    {
        base.Awake();
        // The material path is built from the type in lower case; for example, Leaf loads
        // "Materials/pencil_leaf".
        this.SetMaterial();
    }

    protected override void Start()
    {
        base.Start();
        // Setting destroyIfCollected to false keeps a copy in the scene even after its type is
        // collected.
        if (this.destroyIfCollected && DLCManager.instance.collectedPencils.Contains(this.type))
        {
            Destroy(this.gameObject);
        }        
        Messenger.instance.Subscribe("CollectPencil", OnCollectPencil);
    }

	public override void OnCollectFinished()
    {
        base.OnCollectFinished();
        // Friend pencils skip the save and popup steps but still refresh the UI, start the drawing
        // and run the delegates.
        if (this.type != DrawingType.Friend)
        {
            // The Leaf popup checks the collected list before SaveGameManager.CollectPencil runs
            // below.
            if (this.type == DrawingType.Leaf && GameScreen.instance.firstPencilPopup && !DLCManager.instance.collectedPencils.Contains(DrawingType.Leaf))
            {
                GameScreen.instance.firstPencilPopup.Show();
            }
            if (!SaveGameManager.instance.saveData.sketchbookCollected)
            {
                // Collecting a Key, Sword or Pickaxe pencil also marks the sketchbook as
                // collected.
                if (this.type == DrawingType.Key || this.type == DrawingType.Sword || this.type == DrawingType.Pickaxe)
                {
                    SaveGameManager.instance.saveData.sketchbookCollected = true;
                }
            }
            SaveGameManager.instance.CollectPencil(this.type);
        }
        if(DLCManager.instance.isDLC && SaveGameManager.instance.CheckDrawnBelowCollectionsCompleted())
        {
            AchievementService.instance.EarnAchievement(GameAchievement.DrawnBelowAllItems, true);
        }
        GameScreen.instance.RefreshGameUI();
        DrawingManager.instance.DrawingForNewPencil(type);
        if (onCollected != null && onCollected.Count > 0)
            EventDelegate.Execute(onCollected);    
    }

    /// <summary>
    /// This follows the base coroutine, with two additions: a Friend pencil disables player
    /// movement after its cinematic, and the destroy message is published for other pencils of the
    /// same type.
    /// </summary>
    protected override System.Collections.IEnumerator StartCollection()
    {
        yield return new WaitForEndOfFrame();
        if (this.cutsceneInfo.enabled)
        {
            if (MusicController.instance)
            {
                MusicController.instance.ItemCollect();
            }
            MainCamera.instance.StartCinematic(base.transform.position + this.cutsceneInfo.targetOffset, cutsceneInfo.zoomLevel, true, true, true);
        }
        yield return new WaitForSeconds(pickUpTime);
        if (this.cutsceneInfo.enabled)
        {
            MainCamera.instance.EndCinematic(true);
            if (type == DrawingType.Friend)
            {
                Player.instance.DisableMovement();
            }
            yield return new WaitForSeconds(0.5f);
        }
        this.OnCollectFinished();
        // Pencils whose type string matches the message are destroyed after half a second.
        Messenger.instance.Publish("CollectPencil", new Message(this, "Destroy" + this.type.ToString()));
        Destroy(this.gameObject);
    }

    private void OnCollectPencil(Message message)
    {
        if(message.message == "Destroy" + this.type.ToString())
        {
            Destroy(this.gameObject, 0.5f);
        }
    }

    public void SetMaterial()
    {
        // The renderer is looked up lazily, so SetMaterial can be called again, for example after
        // changing type.
        if (!this._meshRenderer)
        {
            _meshRenderer = GetComponentInChildren<MeshRenderer>();
        }
        this._meshRenderer.material = Resources.Load<Material>("Materials/pencil_" + this.type.ToString().ToLower());
    }

    public void OnDestroy()
    {
        // The Messenger may already be gone during teardown, so it is checked first.
        if (Messenger.instance)
        {
            Messenger.instance.Unsubscribe("CollectPencil", OnCollectPencil);
        }
    }
}
