/*
 * A destructible rock that, once broken, throws the sword pencil it holds to the player in an arc,
 * collects it, and then starts the glacier ride. Hits drive the rock's animators through their HP
 * and Hit parameters. OnDeath disables the colliders, starts the throw, which Update animates over
 * _spitSwordTime, and runs StartFlow. StartFlow keeps the player still until no cutscene is
 * running, the sword pencil is in the save's collected list and Time.timeScale is exactly 1, and
 * then calls Glacier.StartFlow.
 */
using System.Collections;
using UnityEngine;

public class ChoppableGlacierRock : InteractableDestructable
{
    public Glacier glacier;
    public CollectPencil swordPencil;
    public Animator[] animators;
    /// <summary>
    /// The animators are enabled on the first interaction only.
    /// </summary>
    bool _animsActive;
    Quaternion _swordStartRotation;
    Vector3 _swordStartPosition;
    float _spitSwordCounter;
    bool _spitSword;
    float _spitSwordTime = 0.75f;

    public override void Setup()
    {
        base.Setup();
        foreach (Animator a in animators)
        {
            a.enabled = false;
        }
        // The pencil cannot be collected until the throw lands and re-enables its collider.
        if (swordPencil) swordPencil.collider.enabled = false;
    }

    public override void Update()
    {
        base.Update();
        if (_spitSword)
        {
            _spitSwordCounter += Time.deltaTime;
            // p runs from 0 to just over 1 across 0.75 s. The sine lifts the straight path by up
            // to 5 units at p = 0.5, and the end point follows the player's current position each
            // frame.
            float p = _spitSwordCounter / _spitSwordTime;
            swordPencil.transform.rotation = Quaternion.Lerp(_swordStartRotation, Quaternion.identity, p);
            Vector3 pos = Vector3.Lerp(_swordStartPosition, Player.instance.transform.position, p);
            pos.y += Mathf.Sin(p * Mathf.PI) * 5;
            swordPencil.transform.position = pos;

            // The collider is enabled before OnCollect is called.
            if (_spitSwordCounter > _spitSwordTime)
            {
                if (swordPencil)
                {
                    swordPencil.collider.enabled = true;
                    swordPencil.OnCollect();
                }
                _spitSword = false;
            }
        }
    }

    public IEnumerator StartFlow()
    {
        Player.instance.DisableMovement();
        bool wait = true;
        // Any movement re-enabled outside a cutscene is disabled again each frame until all three
        // conditions clear.
        while (wait)
        {
            wait = MainCamera.instance.inCutscene || SaveGameManager.instance.saveData.collectedPencils.Contains(DrawingType.Sword) == false || Time.timeScale != 1;
            if (!MainCamera.instance.inCutscene && Player.instance.allowMovement) Player.instance.DisableMovement();
            yield return null;
        }
        yield return new WaitForSeconds(0.75f);
        // Movement is disabled once more after the extra 0.75 s, just before the glacier takes
        // over.
        Player.instance.DisableMovement();
        glacier.StartFlow();
    }

    public override void OnDeath()
    {
        base.OnDeath();
        // Dead is set on the animators at the end of this frame.
        StartCoroutine(SetDeathAnimations());
        Collider[] cols = GetComponentsInChildren<Collider>();
        foreach (Collider c in cols)
        {
            c.enabled = false;
        }
        SetColor(Color.white);

        // No throw happens without a pencil, and Update relies on this to guard its pencil access.
        if (swordPencil)
        {
            _spitSword = true;
            _spitSwordCounter = 0;
            _swordStartPosition = swordPencil.transform.position;
            _swordStartRotation = swordPencil.transform.rotation;
        }

        StartCoroutine(StartFlow());
    }

    public IEnumerator SetDeathAnimations()
    {
        yield return new WaitForEndOfFrame();
        foreach (Animator anim in _animators)
        {
            if (anim) anim.SetBool("Dead", true);
        }
    }

    public override void OnInteraction()
    {
        base.OnInteraction();
        foreach (Animator a in animators)
        {
            if (!_animsActive)
            {
                a.enabled = true;
            }
            // Below 15% of maxHealth the remaining HP is zeroed. For example, 1 of 10 gives 0.1,
            // so the animators receive 0.
            float i = _hp / maxHealth;
            if (i < 0.15f)
            {
                _hp = 0;
            }
            a.SetFloat("HP", _hp / maxHealth);
            a.SetTrigger("Hit");
        }
        // The flag is set after the loop, so every animator is enabled on the first hit.
        if (!_animsActive)
        {
            _animsActive = true;
        }
    }
}
