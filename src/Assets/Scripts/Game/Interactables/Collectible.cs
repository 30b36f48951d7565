/*
 * The base pickup. When the player enters or stays in the trigger while collection is allowed,
 * OnCollect marks the item picked up, triggers "PickedUp" and starts StartCollection.
 * StartCollection can run a camera cinematic, waits pickUpTime, ends the cinematic, calls the
 * OnCollectFinished hook, then destroys the object. HopTo moves the item along an arc, stepped
 * each frame by Update.
 */
using UnityEngine;
using System.Collections;

public class Collectible : MonoBehaviour
{
	/// <summary>
	/// This field is overwritten in Awake with the object's own Collider.
	/// </summary>
	public Collider collider;
    public SimpleCutscene cutsceneInfo;
    public bool pickedUp;
    public float pickUpTime = 2.5f;
    public GameObject body;

    protected Animator _animator;
    public bool canCollect = true;
    private bool _hopping;
    private Vector3 _hopStart;
    private Vector3 _hopTarget;
    private float _hopCounter;
    private float _hopTime;
    private float _hopHeight;

    protected virtual void Awake()
    {
        this.collider = GetComponent<Collider>();
        this._animator = GetComponentInChildren<Animator>();
    }

    protected virtual void Start()
    {

    }

    public virtual void OnTriggerEnter(Collider other)
    {
        // OnTriggerStay repeats this check, so a player already standing inside the trigger
        // collects the item once canCollect or enabled turns true.
        if (enabled && canCollect && !this.pickedUp && other.tag == "Player")
        {
            this.OnCollect();
        }
    }
    public virtual void OnTriggerStay(Collider other)
    {
        if (enabled && canCollect && !this.pickedUp && other.tag == "Player")
        {
            this.OnCollect();
        }
    }

    public virtual void Update()
    {
        if (this._hopping)
        {
            // The height factor rises from 0 to 1 and back to 0 over the hop. For example, with
            // time 1 and height 2: at 0.25 seconds the factor is 0.5, giving +1; at 0.5 seconds it
            // is 1, giving the +2 peak.
            if(this._hopCounter <= this._hopTime)
            {
                this._hopCounter += Time.deltaTime;
                Vector3 newPos = Vector3.Lerp(this._hopStart, this._hopTarget, this._hopCounter / this._hopTime);
                float y = 1f - Mathf.Abs(1f - 2f * (this._hopCounter / this._hopTime));
                newPos.y = Mathf.SmoothStep(newPos.y, newPos.y + this._hopHeight, y);
                transform.position = newPos;
            }
            else
            {
                // After the time has passed, the item snaps exactly onto the target.
                transform.position = this._hopTarget;
                this._hopping = false;
            }
        }
    }

    public virtual void OnCollect()
    {
        // The pickedUp guard ensures that trigger enter and trigger stay firing together start
        // only one coroutine.
        if (!this.pickedUp)
        {
            this.pickedUp = true;
            if (this._animator)
            {
                this._animator.enabled = true;
                this._animator.SetTrigger("PickedUp");
            }
            StartCoroutine(this.StartCollection());
        }
    }

    /// <summary>
    /// A hook for subclasses, run near the end of StartCollection before the object is destroyed.
    /// </summary>
    public virtual void OnCollectFinished() {}

    protected virtual IEnumerator StartCollection()
    {
        yield return new WaitForEndOfFrame();
        if (cutsceneInfo.enabled)
        {
            if (MusicController.instance)
            {
                MusicController.instance.ItemCollect();
            }
            MainCamera.instance.StartCinematic(transform.position + cutsceneInfo.targetOffset, cutsceneInfo.zoomLevel, true, true, true);
        }        
        yield return new WaitForSeconds(this.pickUpTime);
        if (cutsceneInfo.enabled)
        {
            MainCamera.instance.EndCinematic(true);
            yield return new WaitForSeconds(0.5f);

        }
        this.OnCollectFinished();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// The hop starts from the current position. The height defaults to 2 units above the straight
    /// line.
    /// </summary>
    public void HopTo(Vector3 position, float time, float height = 2)
    {
        this._hopping = true;
        this._hopStart = transform.position;
        this._hopTarget = position;
        this._hopCounter = 0f;
        this._hopTime = time;
        this._hopHeight = height;
    }
}
