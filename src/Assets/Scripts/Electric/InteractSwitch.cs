/*
 * Two-position lever that drives a TrackSwitch. If no switch is assigned, Start picks the nearest
 * one in the scene, drops it when it is more than 15 units away, and otherwise adopts its current
 * position. Each Update mirrors the position into the "Position" bool of this lever's animator and
 * of an optional attached animator. A powered interaction flips the position and writes it to the
 * switch, while an unpowered one only plays the "Jiggle" animation.
 */
using UnityEngine;

public class InteractSwitch : PoweredInteractable
{

      /// <summary>
      /// Exists on its own so the lever still animates between positions when no TrackSwitch is
      /// linked.
      /// </summary>
      public bool position; // false = position 1, true = position 2

      public TrackSwitch track;

      public Animator _anim;
      public Animator _otherAnim; //for attached switch

      // Use this for initialization
      public override void Start()
      {
            base.Start();
            _anim = GetComponentInChildren<Animator>();
            if (!track)
            {
                  TrackSwitch[] tracks = GameObject.FindObjectsOfType<TrackSwitch>();
                  if (tracks.Length > 0)
                  {
                        float distance = Vector3.Distance(transform.position, tracks[0].transform.position);
                        track = tracks[0];
                        foreach (TrackSwitch tp in tracks)
                        {
                              float tmpDist = Vector3.Distance(transform.position, tp.transform.position);
                              if (tmpDist < distance)
                              {
                                    track = tp;
                                    distance = tmpDist;
                              }
                        }
                        // Example: nearest switch at 20 units leaves track null and keeps the
                        // configured position; at 10 units the lever takes that switch's current
                        // position.
                        if (distance > 15)
                              track = null;   //don't pick up track switches from another building
                        else
                              position = track.switchPosition;
                  }
            }
      }

      public override void Update()
      {
            base.Update();
            if (_anim)
            {
                  _anim.SetBool("Position", position);
            }
            if (_otherAnim)
            {
                  _otherAnim.SetBool("Position", position);
            }
      }

      public override void OnInteraction()
      {
            // The base runs before the power check; PoweredInteractable only forwards to its own
            // base when powered.
            base.OnInteraction();

            if (powered)
            {
                  this._damage = 0f;
                  position = !position;
                  // Without a linked switch only the lever's own animation state changes.
                  if (track)
                        track.switchPosition = position;
            }
            else
            {
                  _anim.SetTrigger("Jiggle");
            }
      }

}
