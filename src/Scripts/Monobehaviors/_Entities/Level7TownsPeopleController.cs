/*
 * Waits until every listed goblink is gone or dead, then plays safeCutscene, and after it finishes
 * resets each NPC's speech and physics settings. Update works through these stages gated by
 * goblinks.Count, _safe and cutsceneIsActive, and _npcsMoved ends all of them. SetNPCPositions
 * walks each NPC to the npcPositions entry with the same index, and does nothing once the reset
 * has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level7TownsPeopleController : MonoBehaviour
{
    public List<EnemyGoblink> goblinks;
    public NPC[] npcs;
    public Transform[] npcPositions;
    public Cutscene safeCutscene;
    bool _safe;

    bool _npcsMoved;

    private void Update()
    {
        if (!_npcsMoved)
        {
            if (goblinks.Count > 0)
            {
                // List.Remove drops at most one null entry per frame, so several destroyed
                // goblinks take several frames to clear.
                goblinks.Remove(null);
                for (int i = 0; i < goblinks.Count; i++)
                {
                    if (goblinks[i].currentAction == CreatureAction.Dead)
                    {
                        // Stepping i back rechecks the element that shifted into slot i.
                        goblinks.RemoveAt(i);
                        i--;
                    }
                }
            }
            else if (!_safe)
            {
                _safe = true;
                // _safe starts the cutscene only once; the following frames wait for it to end.
                CutsceneController.instance.StartCutscene(safeCutscene);
            }
            else if (!CutsceneController.instance.cutsceneIsActive)
            {
                for (int i = 0; i < npcs.Length; i++)
                {
                    NPC npc = npcs[i];
                    // Miners get animation index 0; everyone else switches to idle text without
                    // animation.
                    if (npc.stickmanType == StickmanType.Miner)
                    {
                        npc.speechTrigger.animationIndex = 0;
                    }
                    else
                    {
                        npc.speechTrigger.useIdleText = true;
                        npc.speechTrigger.showAnimation = false;
                    }
                    // Each NPC needs at least one greeting clip.
                    npc.speechTrigger.soundOnShow = npc.soundsGreet[0];
                    npc.speechBubble.bubbleAlignment = HorizontalAlignment.Center;
                    npc.rigidbody.useGravity = true;
                    npc.SetIsKinematic(true);
                    npc.speechTrigger.gameObject.SetActive(true);
                }
                _npcsMoved = true;
            }
        }
    }
    
    public void SetNPCPositions()
    {
        if (!_npcsMoved)
        {
            for (int i = 0; i < npcs.Length; i++)
            {
                // npcPositions must have at least as many entries as npcs.
                npcs[i].WalkToPoint(npcPositions[i].position);
            }
        }
    }
}
