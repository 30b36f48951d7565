/*
 * Runs a boss fight as a chain of coroutines, each starting the next when it ends. Fall drops the
 * boss from a hiding height onto a point. If the player was inside the sucker trigger during the
 * drop, Suck drains the player's health. Otherwise the boss stays vulnerable for 2.25 seconds and
 * then Jump lifts it out of sight and falls again on the player. A hit lowers hp and leads either
 * to Hit or, at hp thresholds, to Clone, which spawns an evil stickman and dies after the third.
 * OnInteraction and the freeze check in Update call StopAllCoroutines to break into whichever
 * phase is running, and LateUpdate keeps the ground shadow in step with the boss's height.
 */
using System.Collections;
using UnityEngine;

public class DLCFinalBoss : InteractableObject
{
    /// <summary>
    /// Height the boss hides at: the start of every Fall, the target of every Jump, and the
    /// reference for the shadow's scale.
    /// </summary>
    private const int _hideyHeight = 30;

    /// <summary>
    /// Starting at 10, the thresholds in OnInteraction force clones at 6, at 3 and at 0.
    /// </summary>
    public float hp = 10.0f;
    public SpriteRenderer shadow;
    public PlayerTriggerPersistent suckerTrigger;
    public DamagePlayerTrigger damageTrigger;
    public EvilStickmanClone stickmanClonePrefab;
    public ParticleSystem deathParticles;

    private Animator _animator;
    private float _lastY;
    /// <summary>
    /// Number of clones spawned so far; it picks each clone's variant and the animator layer, and a
    /// count of 3 makes Clone end in death.
    /// </summary>
    private int _clonesSpawned;
    private bool _dead;
    /// <summary>
    /// Set while frozen: hits do 3 damage instead of 1, and Update does not start a second freeze.
    /// </summary>
    private bool _frozen;
    private IceableBounds _iceable;

    [Header("Sounds")]

    public AudioSource gibbering;
    public AudioClip suckSound, fallSound, jumpSound, cloneSound, die, hit, freeze;

    protected GameObject _iceCube;
    protected Animator _iceCubeAnimator;

    /// <summary>
    /// Lifts the boss to the hiding height at its own x and z, so the first Fall lands where the
    /// boss was placed.
    /// </summary>
    public override void Start()
    {
        base.Start();

        _animator = GetComponentInChildren<Animator>();
        _iceable = GetComponentInChildren<IceableBounds>();

        var pos = transform.position;
        pos.y = _hideyHeight;
        transform.position = pos;
        UpdateShadow();

        StartCoroutine(Fall(transform.position));
    }

    public IEnumerator Fall(Vector3 target)
    {
        // If too close to the edge, scoot over.
        if (target.z > 27)
        {
            target.z = 27;
        }

        // The renderers are shown again here because Jump and Clone hide them while the boss waits
        // overhead.
        renderersParent.gameObject.SetActive(true);

        var start = target;
        start.y = _hideyHeight;

        suckerTrigger.gameObject.SetActive(true);
        // Cleared before the drop, so only a player who enters the trigger during this fall causes
        // a suck.
        suckerTrigger.playerIsPresent = false;

        target.y = 0.0f;

        var timer = 0.0f;
        // 1 + 1/6 = 7/6, about 1.167 seconds for the drop.
        var time = 1.0f + 1.0f / 6.0f;

        audioSource.PlayOneShot(fallSound);
        _animator.Play("DropDown");

        gibbering.volume = 0;

        while (timer < time)
        {
            timer += Time.deltaTime;
            // On the last frame timer/time can go past 1; Vector3.Lerp clamps t to 1, and the
            // position is then set to the target exactly.
            transform.position = Vector3.Lerp(start, target, timer / time);
            gibbering.volume = timer / time;
            yield return null;
        }
        gibbering.volume = 1;

        transform.position = target;
        // Read before the trigger object is turned off.
        var suck = suckerTrigger.playerIsPresent;
        suckerTrigger.gameObject.SetActive(false);

        if (suck)
        {
            StartCoroutine(Suck());
        }
        else
        {
            // Vulnerable window: damage trigger on, ice cleared and interaction enabled for 2.25
            // seconds, then the boss jumps away.
            damageTrigger.gameObject.SetActive(true);
            _iceable.iced = false;
            enableInteraction = true;
            yield return new WaitForSeconds(2.25f);
            StartCoroutine(Jump());
        }
    }

    public IEnumerator Suck()
    {
        TryThaw();

        enableInteraction = false;

        Player.instance.DisableMovement();
        DrawingManager.instance.CancelCurrentDrawing(gameObject);

        GameScreen.instance.HideGameUI();
        // All game UI is hidden except the heart bar, which stays visible while health is drained.
        GameScreen.instance.heartBar.gameObject.SetActive(true);

        var start = Player.instance.transform.position;
        var target = transform.position;
        target.y = start.y;
        // The player is pulled to 4 units +z of the boss, at the player's own height.
        target.z += 4.0f;

        var timer = 0.0f;
        // The distance is used as the duration, capped at 0.33 s: a distance of 5 gives 0.33 s and
        // 0.2 gives 0.2 s; a distance of 0 skips both pull loops.
        var time = Mathf.Clamp(Vector3.Distance(start, target), 0.0f, 0.33f);

        audioSource.PlayOneShot(suckSound);

        while (timer < time)
        {
            timer += Time.deltaTime;
            Player.instance.transform.position = Vector3.Lerp(start, target, timer / time);
            gibbering.volume = 1.0f - timer / time;
            yield return null;
        }

        _animator.SetBool("Sucking", true);

        // Three hurts of 0.5, one second apart, for 1.5 damage in all, then the player is pushed
        // back along the same path.
        for (var i = 0; i < 3; ++i)
        {
            yield return new WaitForSeconds(1.0f);
            Player.instance.Hurt(0.5f, DamageSource.Evil);
        }

        _animator.SetBool("Sucking", false);

        timer = 0.0f;
        while (timer < time)
        {
            timer += Time.deltaTime;
            Player.instance.transform.position = Vector3.Lerp(target, start, timer / time);
            gibbering.volume = timer / time;
            yield return null;
        }

        Player.instance.EnableMovement();
        GameScreen.instance.ShowGameUI();
        StartCoroutine(Jump());
    }

    public IEnumerator Jump()
    {
        TryThaw();

        _animator.Play("Jump");
        damageTrigger.gameObject.SetActive(false);

        audioSource.PlayOneShot(jumpSound);
        yield return new WaitForSeconds(0.75f);

        // Interaction stays enabled through the 0.75 second windup above, so a hit can still
        // interrupt the jump there.
        enableInteraction = false;
        _iceable.iced = false;

        var start = transform.position;
        var target = start;
        target.y = _hideyHeight;
        var timer = 0.0f;
        var time = 0.25f;

        while (timer < time)
        {
            timer += Time.deltaTime;
            transform.position = Vector3.Lerp(start, target, timer / time);
            gibbering.volume = 1.0f - timer / time;
            yield return null;
        }
        gibbering.volume = 0;

        transform.position = target;
        renderersParent.gameObject.SetActive(false);

        // After 3 seconds overhead the boss falls on wherever the player is at that moment.
        yield return new WaitForSeconds(3.0f);
        StartCoroutine(Fall(Player.instance.transform.position));
    }

    public IEnumerator Clone()
    {
        TryThaw();

        enableInteraction = false;

        var timer = 0.0f;
        var time = 1.75f;

        _animator.Play("Poop");

        yield return null;

        audioSource.PlayOneShot(cloneSound);

        var evilClone = Instantiate(stickmanClonePrefab);
        evilClone.aware = false;
        // Every clone gets 6 health, whatever the prefab's values.
        evilClone.health = evilClone.maxHealth = 6;

        // The first clone (count 0) keeps the prefab's defaults; the second is a Friend drawing;
        // the third loads the "Zarp" drawing resource.
        switch (_clonesSpawned)
        {
            case 1:
                evilClone.drawingType = DrawingType.Friend;
                break;
            case 2:
                evilClone.drawingDataResource = "Zarp";
                break;
        }

        var cloneSpot = transform.position;
        cloneSpot.y = Player.instance.transform.position.y;
        cloneSpot.z += 4.0f;
        evilClone.transform.position = cloneSpot;

        // Incremented before the check below, so the third clone brings the count to 3 and takes
        // the death branch.
        ++_clonesSpawned;

        while (timer < 0.25f)
        {
            timer += Time.deltaTime;
            gibbering.volume = 1.0f - timer / 0.25f;
            yield return null;
        }

        // With the 0.25 s fade, these waits make 2 seconds from spawn until the clone becomes
        // aware.
        yield return new WaitForSeconds(time - 0.25f);

        yield return new WaitForSeconds(0.25f);

        evilClone.aware = true;

        if (_clonesSpawned < 3)
        {
            var start = transform.position;
            var target = start;
            target.y = _hideyHeight;

            timer = 0.0f;
            time = 0.25f;

            while (timer < time)
            {
                timer += Time.deltaTime;
                transform.position = Vector3.Lerp(start, target, timer / time);
                yield return null;
            }
            transform.position = target;
            for (var i = 0; i < 3; ++i)
            {
                // Only the layer matching the new clone count gets weight 1: layer 1 after the
                // first clone, layer 2 after the second.
                _animator.SetLayerWeight(i, i == _clonesSpawned ? 1 : 0);
            }

            renderersParent.gameObject.SetActive(false);

            // Ends when the clone is destroyed (Unity's null check on the object) or reports
            // itself dead.
            while (evilClone && !evilClone.isDead)
            {
                yield return new WaitForSeconds(0.5f);
            }

            yield return new WaitForSeconds(1.0f);


            StartCoroutine(Fall(Player.instance.transform.position));
        }
        else
        {
            // Setting _dead stops Update from freezing the boss during the death wait.
            _dead = true;
            // PlayClipAtPoint plays the sound on its own temporary object, so it is not cut off
            // when this object is destroyed.
            AudioSource.PlayClipAtPoint(die, transform.position);

            renderersParent.SetActive(false);
            Destroy(gibbering.gameObject);
            Destroy(shadow.gameObject);
            deathParticles.gameObject.SetActive(true);

            yield return new WaitForSeconds(5.0f);

            Destroy(gameObject);
        }
    }

    public IEnumerator Hit()
    {
        TryThaw();

        audioSource.PlayOneShot(hit);
        _animator.SetTrigger("Hit");
        yield return new WaitForSeconds(1.0f);
        StartCoroutine(Jump());
    }

    public override void OnInteraction()
    {
        // Stops whatever phase is running, including a Freeze timer, before deciding how to react.
        StopAllCoroutines();

        if (_frozen)
        {
            hp -= 3f;
        }
        else
        {
            hp -= 1f;
        }


        // Example: unfrozen from 10, four hits bring hp to 6 through Hit, and the hit that reaches
        // 6 with no clones spawns the first clone; hits then lead to Hit until hp 3 spawns the
        // second. One hit spawns at most one clone even if hp passes two thresholds.
        if (hp <= 0f || (hp <= 6.0f && _clonesSpawned < 1) || (hp <= 3.0f && _clonesSpawned < 2))
        {
            StartCoroutine(Clone());
        }
        else
        {
            StartCoroutine(Hit());
        }
    }

    public override void Update()
    {
        base.Update();

        // A freeze starts only in the vulnerable window, while alive and not already frozen, once
        // the ice bounds report iced.
        if (enableInteraction && !_dead && !_frozen && _iceable.iced)
        {
            StopAllCoroutines();
            StartCoroutine(Freeze());
        }
    }

    public void LateUpdate()
    {
        // The shadow is recalculated only on frames where the boss's height has changed.
        if (transform.position.y != _lastY)
        {
            UpdateShadow();
        }
        _lastY = transform.position.y;
    }

    public void UpdateShadow()
    {
        if (shadow)
        {
            // Scale rises as the boss falls: at y 30 it is 0, at y 0 it is 10. Opacity is y/2
            // capped at 0.45: 0 on the ground and 0.45 from y 0.9 upward.
            var scale = Mathf.Clamp((_hideyHeight - transform.position.y) / 3.0f, 0.0f, 10.0f);
            var opac = Mathf.Clamp(transform.position.y / 2.0f, 0.0f, 0.45f);
            shadow.transform.localScale = Vector3.one * scale;
            shadow.color = new Color(0.0f, 0.0f, 0.0f, opac);
            var pos = transform.position;
            pos.y = 0.1f;
            // The shadow stays under the boss at y 0.1.
            shadow.transform.position = pos;
        }
    }

    /// <summary>
    /// Stops the animator, creates the ice cube as a 10×15×1 child the first time, plays Frozen,
    /// and after 3 seconds thaws and jumps.
    /// </summary>
    public IEnumerator Freeze()
    {
        audioSource.PlayOneShot(freeze);

        _frozen = true;

        _animator.speed = 0.0f;
        if (!_iceCube)
        {
            _iceCube = Instantiate(DrawingManager.instance.iceCubeObject) as GameObject;
            _iceCube.transform.parent = transform;
            _iceCube.transform.localScale = new Vector3(10f, 15f, 1f);
            _iceCube.transform.localPosition = Vector3.zero;
        }

        if (!_iceCubeAnimator)
        {
            _iceCubeAnimator = _iceCube.GetComponentInChildren<Animator>();
        }

        _iceCubeAnimator.Play("Frozen");


        yield return new WaitForSeconds(3f);

        TryThaw();
        StartCoroutine(Jump());
    }

    /// <summary>
    /// Does nothing unless frozen; clearing iced too keeps Update from freezing the boss again on
    /// the next frame.
    /// </summary>
    public void TryThaw()
    {
        if (_frozen)
        {
            _animator.speed = 1.0f;

            if (_iceCubeAnimator)
            {
                _iceCubeAnimator.Play("Melt");
            }

            _frozen = false;
            _iceable.iced = false;
        }
    }
}
