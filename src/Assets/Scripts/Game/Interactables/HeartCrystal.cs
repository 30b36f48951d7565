/*
 * A heart crystal that raises the player's max health by one and refills health when collected. A
 * crystal already in DLCManager's list is shown as a dark translucent heart with its other
 * renderers hidden and this component disabled, so it cannot be collected again. A hidden crystal
 * stays uncollectable until a "show" message on "heartcontainer" plays its appear cinematic. Jump
 * or jumpTrigger launches it with physics until it lands on terrain.
 */
using UnityEngine;

public class HeartCrystal : Collectible
{
    public LevelID id;
    public MeshRenderer heartRenderer;
    public bool jumpTrigger;
    public bool hidden;
    /// <summary>
    /// The new keyword hides the inherited rigidbody member with this field, which Awake fills.
    /// </summary>
    public new Rigidbody rigidbody;
    private bool jumped;

    protected override void Awake()
    {
        base.Awake();
        this.rigidbody = GetComponent<Rigidbody>();
    }

    protected override void Start()
    {
        // Disabling the component blocks the enabled checks in the trigger handlers and in
        // AppearWithCutscene.
        if(DLCManager.instance.collectedHeartCrystals.Contains(id))
        {
            this._animator.enabled = false;
            this.heartRenderer.material.color = new Color(0f, 0f, 0f, 0.3f);
            this.heartRenderer.gameObject.SetActive(true);
            this.enabled = false;
            Renderer[] r = GetComponentsInChildren<Renderer>();
            foreach(Renderer _r in r)
            {
                if(_r != this.heartRenderer)
                {
                    _r.enabled = false;
                }
            }
        }
        // A hidden crystal plays its hidden state and cannot be collected until Appear runs.
        if(this.hidden)
        {
            this.canCollect = false;
            this._animator.Play("HeartCrystal_Hidden");
        }
        Messenger.instance.Subscribe("heartcontainer", OnHeartContainerMessage);
        base.Start();
    }

    public override void OnCollectFinished()
    {
		base.OnCollectFinished();
		// Health is refilled to the new maximum.
		Player.instance.maxHealth++;
		Player.instance.health = Player.instance.maxHealth;
        // The count is read before CollectHeartCrystal, so only the first crystal earns the
        // achievement and popup.
        if (SaveGameManager.instance.saveData.collectedHeartCrystals.Count == 0)
        {
            AchievementService.instance.EarnAchievement(GameAchievement.FirstHeartContainer, false);
            if (GameScreen.instance.firstHeartPopup)
            {
                GameScreen.instance.firstHeartPopup.Show();
            }
        }		
		SaveGameManager.instance.CollectHeartCrystal(this.id);
        if(DLCManager.instance.isDLC && SaveGameManager.instance.CheckDrawnBelowCollectionsCompleted())
        {
            AchievementService.instance.EarnAchievement(GameAchievement.DrawnBelowAllItems, true);
        }
        Messenger.instance.Publish("heartcontainer", new Message(this, "collected"));
    }

    public void OnHeartContainerMessage(Message message)
    {
        if (message.message == "show")
        {
            AppearWithCutscene();
        }
    }

    public void AppearWithCutscene()
    {
        // Already-collected crystals are disabled, so a "show" message does nothing for them.
        if (enabled)
        {
            MusicController.instance.SecretFind();
            // The crystal becomes collectible 1 second later, when Appear plays the appear state.
            this.Invoke("Appear", 1f);
            this.gameObject.SetActive(true);
            this._animator.Play("HeartCrystal_Hidden");
            MainCamera.instance.StartCinematic(transform, 0.5f, true);
            MainCamera.instance.EndWhenTargetReached(2f);
        }
    }

    private void Appear()
    {
        this._animator.Play("HeartCrystal_Appear");
        this.canCollect = true;
    }

    public void Jump()
    {
        // The crystal is detached so it moves on its own, then launched up and along +X at (5, 10,
        // 0).
        this.transform.parent = null;
        this.jumped = true;
        this.canCollect = true;
        this.rigidbody.isKinematic = false;
        this.rigidbody.useGravity = true;
        this.rigidbody.velocity = new Vector3(5f, 10f, 0f);
    }

    public override void Update()
    {
        base.Update();
        // After a jump, a scale below one grows by 1 per second and is clamped to exactly one. For
        // example, from 0.2 it takes 0.8 seconds.
        if(this.jumped && this.transform.localScale != Vector3.one)
        {
            this.transform.localScale += Vector3.one * Time.deltaTime;
            if(this.transform.localScale.x > 1f)
            {
                this.transform.localScale = Vector3.one;
            }
        }
        if(this.jumpTrigger)
        {
            this.jumpTrigger = false;
            this.Jump();
        }
    }

    public void OnCollisionEnter(Collision c)
    {
        // Landing on a collider tagged "Terrain" turns off the BoxCollider and freezes the crystal
        // in place.
        if(this.jumped && c.collider.tag == "Terrain")
        {
            GetComponent<BoxCollider>().enabled = false;
            this.rigidbody.isKinematic = true;
            this.rigidbody.useGravity = false;
        }
    }

    private void OnDestroy()
    {
        // The Messenger may already be gone during teardown, so it is checked first.
        if (Messenger.instance)
        {
            Messenger.instance.Unsubscribe("heartcontainer", OnHeartContainerMessage);
        }
    }
}
