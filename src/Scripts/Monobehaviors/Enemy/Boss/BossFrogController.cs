/*
 * Runs a boss fight against the EnemyBossFrog children as a state machine kept in currentAction.
 * The phases are Hiding until the player enters the trigger, then Appearing while an intro
 * cinematic plays, then a repeating cycle that orders the frogs to chase and later to leap. Update
 * advances that cycle with _cycleCounter. RemoveDeadFrogs prunes disabled frogs from bossFrogs at
 * the start of each phase and at each cycle wrap, tightens the timing and speeds up the survivors
 * as the group shrinks, and ends the fight when none remain. SkipToLeap moves the counter straight
 * to the leap phase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossFrogController : MonoBehaviour
{
    /// <summary>
    /// Length of one cycle in seconds; _cycleCounter resets once it passes this. RemoveDeadFrogs
    /// overwrites it with 15 or 10 as frogs die.
    /// </summary>
    public float cycleTime = 20;
    /// <summary>
    /// Cycle time after which the leap phase replaces chasing. With the defaults, frogs chase from
    /// 0 to 10 s and leap from 10 to 20 s.
    /// </summary>
    public float leapLick1Time = 10;
    /// <summary>
    /// Cycle time after which chasing starts; at 0 it starts on the first cycle frame.
    /// </summary>
    public float chaseTime = 0;
    /// <summary>
    /// Passed to each frog's Appearing action; the controller waits 0.41 s longer than this before
    /// releasing the camera.
    /// </summary>
    public float appearTime = 3;
    public CreatureAction currentAction;
    public NPC scientist;
    public Transform fleePoint;
    public TextAsset easterEgg;

    Collider _collider;
    float _appearCounter;
    float _cycleCounter;
    List<EnemyBossFrog> bossFrogs;
    /// <summary>
    /// Scratch list reused by every RemoveDeadFrogs call.
    /// </summary>
    List<int> _deadFrogs = new List<int>();
    PlayerTrigger _playerTrigger;
    /// <summary>
    /// Its hitCount decides whether the secret stickman is granted when the last frog is gone.
    /// </summary>
    WeatherPole _weatherPole;
    
    void Start()
    {
        _collider = GetComponent<Collider>();
        // Without the includeInactive flag, GetComponentsInChildren skips inactive objects, so the
        // frogs must be active in the scene when Start runs.
        bossFrogs = new List<EnemyBossFrog>(GetComponentsInChildren<EnemyBossFrog>());
        for (int i = 0; i < bossFrogs.Count; i++)
        {
            bossFrogs[i].bossFrogController = this;
            bossFrogs[i].SetCurrentAction(CreatureAction.Hiding, 0);
            bossFrogs[i].gameObject.SetActive(false);
        }
        _playerTrigger = GetComponent<PlayerTrigger>();
        _weatherPole = GetComponentInChildren<WeatherPole>();
    }

    void Update()
    {
        if (currentAction == CreatureAction.Hiding)
        {
            // The trigger fires only once: the component is destroyed and the collider disabled
            // below, and the phase moves on to Appearing.
            if (_playerTrigger && _playerTrigger.playerIsPresent)
            {
                MainCamera.instance.StartCinematic(transform, new Vector3(0, 5, 0), 0.6f, true, true, true);
                MusicController.instance.DequeueMusic(MusicQueue.Calm);
                // Boss music is queued 2 s after the calm track is dequeued.
                StartCoroutine(BossMusic());

                currentAction = CreatureAction.Appearing;
                if (scientist)
                {
                    scientist.SetStickman(StickmanVariant.Scared, false);
                    scientist.WalkToPoint(fleePoint.position);
                    scientist.runSpeed = 1.5f;
                    Messenger.instance.Publish("destroy", new Message(this, "ScientistCutsceneTrigger"));
                }
                for (int i = 0; i < bossFrogs.Count; i++)
                {
                    EnemyBossFrog f = bossFrogs[i];
                    f.gameObject.SetActive(true);
                    f.SetCurrentAction(CreatureAction.Appearing, appearTime);
                }
                Destroy(_playerTrigger);
                _collider.enabled = false;
            }
        }
        else if (currentAction == CreatureAction.Appearing)
        {
            _appearCounter += Time.deltaTime;
            // With appearTime 3, the cinematic ends on the first frame past 3.41 s.
            if (_appearCounter > appearTime + 0.41f)
            {
                // On the next frame, None falls into the cycle branch with _cycleCounter still at
                // 0.
                currentAction = CreatureAction.None;
                StartCoroutine(MainCamera.instance.EndCinematic(1.5f));
            }
        }
        else
        {
            _cycleCounter += Time.deltaTime;
            // The leap check comes first, so once the counter passes leapLick1Time the chase
            // branch is not reached again until the cycle wraps.
            if (_cycleCounter > leapLick1Time)
            {
                // The Special1 guard sends the leap orders only once per cycle.
                if (currentAction != CreatureAction.Special1)
                {
                    int leapIndex = -1;
                    for (int i = 0; i < bossFrogs.Count; i++)
                    {
                        if (bossFrogs[i].currentAction != CreatureAction.Frozen)
                        {
                            leapIndex = i;
                            break;
                        }
                    }
                    // If every frog is Frozen, this returns before the wrap check below. The
                    // counter keeps growing without wrapping until some frog thaws, and then the
                    // leap and the wrap can happen on the same frame.
                    if (leapIndex == -1) return;

                    currentAction = CreatureAction.Special1;
                    RemoveDeadFrogs();
                    // Non-leaping, non-frozen frogs get Special2 with 1, 2, 3… in list order. For
                    // example, with frog 0 leaping and frog 2 frozen, frog 1 gets 1 and frog 3
                    // gets 2.
                    int spacingIndex = 1;
                    for (int i = 0; i < bossFrogs.Count; i++)
                    {
                        EnemyBossFrog f = bossFrogs[i];
                        if (i == leapIndex)
                        {
                            f.SetNextAction(CreatureAction.Special1, 3f);
                        }
                        else
                        {
                            if (f.currentAction != CreatureAction.Frozen)
                            {
                                f.SetNextAction(CreatureAction.Special2, spacingIndex);
                                spacingIndex++;
                            }
                        }
                    }
                }
            }
            else if (_cycleCounter > chaseTime)
            {
                // After a wrap, currentAction is still Special1, so this fires again and reissues
                // chase orders once per cycle.
                if (currentAction != CreatureAction.Chasing)
                {
                    currentAction = CreatureAction.Chasing;
                    RemoveDeadFrogs();
                    for (int i = 0; i < bossFrogs.Count; i++)
                    {
                        // The second argument is staggered by list index: 0, 1.25, 2.5 and so on.
                        bossFrogs[i].SetNextAction(currentAction, i * 1.25f);
                    }
                }
            }
            // The wrap prunes dead frogs again, so the next cycle starts with only live ones.
            if (_cycleCounter > cycleTime)
            {
                _cycleCounter = 0;
                RemoveDeadFrogs();
            }
        }
    }

    public IEnumerator BossMusic()
    {
        yield return new WaitForSeconds(2f);
        MusicController.instance.QueueMusic(MusicQueue.Boss);
    }

    /// <summary>
    /// Indices are collected first and then removed from highest to lowest, so a removal never
    /// shifts an index still waiting to be removed. For example, with frogs 0 and 2 dead, 2 is
    /// removed before 0.
    /// </summary>
    public void RemoveDeadFrogs()
    {
        _deadFrogs.Clear();
        for (int i = 0; i < bossFrogs.Count; i++)
        {
            if (bossFrogs[i].IsDisabled())
            {
                _deadFrogs.Add(i);
            }
        }
        for (int i = _deadFrogs.Count - 1; i >= 0; i--)
        {
            bossFrogs.RemoveAt(_deadFrogs[i]);
        }

        // With no frogs left, calm music returns and the scientist switches to happy with a fixed
        // speech key.
        if (bossFrogs.Count <= 0)
        {
            MusicController.instance.DequeueMusic(MusicQueue.Boss);
            MusicController.instance.QueueMusic(MusicQueue.Calm);
            if (scientist)
            {
                scientist.SetStickman(StickmanVariant.Happy, false);
                scientist.speechTrigger.useIdleText = false;
                scientist.speechBubble.SetTextKey("Level6Scientist", 36);
            }
            // The secret stickman is given only if the weather pole has no recorded hits.
            if (_weatherPole.hitCount <= 0)
            {
                GameScreen.instance.GiveSecretStickman(easterEgg);
            }
            // Disabling the component stops Update, so the cycle no longer runs.
            enabled = false;
        }
        else if (bossFrogs.Count <= 1)
        {
            // This call runs several times per cycle, so the cycleTime check makes each speed
            // boost apply only once per threshold. Going from three frogs to two gives ×1.25;
            // going on to one gives another ×1.25, ×1.5625 in total.
            if (cycleTime != 10)
            {
                cycleTime = 10;
                leapLick1Time = 5;

                for (int i = 0; i < bossFrogs.Count; i++)
                {
                    bossFrogs[i].hopCycleTime = 1.0f;
                    bossFrogs[i].speed *= 1.25f;
                }
            }
        }
        else if (bossFrogs.Count <= 2)
        {
            if (cycleTime != 15)
            {
                cycleTime = 15;
                leapLick1Time = 7.5f;
                for (int i = 0; i < bossFrogs.Count; i++)
                {
                    bossFrogs[i].hopCycleTime = 2.0f;
                    bossFrogs[i].speed *= 1.25f;
                }
            }
        }
    }

    /// <summary>
    /// The leap check uses a strict &gt;, so the leap begins on the next frame, once deltaTime has
    /// been added.
    /// </summary>
    public void SkipToLeap()
    {
        _cycleCounter = leapLick1Time;
    }
}
