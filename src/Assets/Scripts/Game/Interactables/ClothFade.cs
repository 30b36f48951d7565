/*
 * Cloth that tears and fades away. Fading starts in one of three ways: the player enters the
 * trigger, Fade is called, or fadeOnStart is set. After clothFadeDelay seconds the cloth
 * simulation is switched off, and the material colour blends to transparent white over
 * clothFadeTime before the object is destroyed. The player's capsule is registered as a cloth
 * collider so the cloth reacts to the player.
 */
using UnityEngine;

public class ClothFade : MonoBehaviour
{
    public float clothFadeDelay = 5f;
    public float clothFadeTime = 2f;

    private Cloth _cloth;
    private SkinnedMeshRenderer _skinnedMeshRenderer;
    public bool fadeOnStart;
    public AudioClip tearSound;
    private bool _shouldFade;
    public bool tearTrigger;
    private bool _isFading;
    private float _origFadeTime;
    private Color _origColor;
    /// <summary>
    /// The fade target is white with zero alpha, so the colour also shifts toward white as it
    /// disappears.
    /// </summary>
    private Color _fadeColor = new Color(1f, 1f, 1f, 0f);

    public bool isTorn
    {
        get
        {
            // This is true as soon as fading is scheduled, including through Fade() or
            // fadeOnStart.
            return this._shouldFade;
        }
    }

    private void Start()
    {
        this._cloth = base.GetComponentInChildren<Cloth>();
        this._skinnedMeshRenderer = base.GetComponentInChildren<SkinnedMeshRenderer>();
        // clothFadeTime itself is counted down, so the original length is saved here for the blend
        // fraction.
        this._origFadeTime = this.clothFadeTime;
        this._origColor = this._skinnedMeshRenderer.material.color;
        this._shouldFade = this.fadeOnStart;
        this._cloth.capsuleColliders = new CapsuleCollider[]
        {
            Player.instance.GetComponent<CapsuleCollider>(),
        };
    }

    private void Update()
    {
        // The tear sound plays only when tearTrigger starts the fade, not when Fade() or
        // fadeOnStart has already set _shouldFade.
        if (!this._shouldFade && this.tearTrigger)
        {
            this._shouldFade = true;
            if (this.GetComponent<AudioSource>() && this.tearSound)
            {
                this.GetComponent<AudioSource>().PlayOneShot(this.tearSound);
            }
        }
        // The public delay field is consumed as a countdown (5 seconds by default).
        if (this._shouldFade && this.clothFadeDelay > 0f)
        {
            this.clothFadeDelay -= Time.deltaTime;
            if (this.clothFadeDelay <= 0f)
            {
                this._cloth.SetEnabledFading(false, 30f);
                this._isFading = true;
            }
        }
        if (this._isFading && this.clothFadeTime > 0f)
        {
            this.clothFadeTime -= Time.deltaTime;
            // The blend fraction is the elapsed share of the original time. For example, with an
            // original time of 2 and 1.5 remaining, the fraction is 0.25.
            this._skinnedMeshRenderer.material.color = Color.Lerp(this._origColor, this._fadeColor, (this._origFadeTime - this.clothFadeTime) / this._origFadeTime);
            if (this.clothFadeTime <= 0f)
            {
                Debug.Log("_cloth.Destroy(gameObject);");
                Destroy(this.gameObject);
            }
        }
    }

    public void Fade()
    {
        this._shouldFade = true;
    }

    public void OnTriggerEnter(Collider other)
    {
        // Only objects tagged "Player" tear the cloth.
        if (!this.tearTrigger && other.tag == "Player")
        {
            this.tearTrigger = true;
        }
    }
}
