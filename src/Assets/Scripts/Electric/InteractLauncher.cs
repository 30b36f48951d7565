/*
 * Launcher button that moves drill carts. Start caches every DrillCart in the scene and picks the
 * nearest TrackPiece of type Launcher. A powered interaction fires the press animation and sets
 * moveTrigger on every cached cart within _cartDistance of that track piece, unless the button
 * sits on a control panel. Damage is reset on each powered press, and a Key interaction re-enables
 * interaction when the object is not single-use.
 */
using UnityEngine;

public class InteractLauncher : PoweredInteractable
{
      /// <summary>
      /// Carts count as on the launcher when within this many units of the chosen track piece, not
      /// of the button itself.
      /// </summary>
      private float _cartDistance = 5;
      public TrackPiece track;
      public Animator _anim;
      public string pressState = "Press";

      public bool isControlPanel;   //in the level block control panel?

      private DrillCart[] _drillCarts;

      // Use this for initialization
      public override void Start()
      {
            base.Start();
            _anim = GetComponentInChildren<Animator>();

            // Carts are cached once, so carts created after Start are never moved by this button.
            _drillCarts = GameObject.FindObjectsOfType<DrillCart>();
            TrackPiece[] tracks = GameObject.FindObjectsOfType<TrackPiece>();
            if (tracks.Length > 0)
            {
                  float distance = float.MaxValue;
                  // tracks[0] is the fallback, so if no piece has TrackType.Launcher the first
                  // piece found is used whatever its type.
                  track = tracks[0];
                  foreach (TrackPiece tp in tracks)
                  {
                        if (tp.trackType == TrackType.Launcher)
                        {
                              float tmpDist = Vector3.Distance(transform.position, tp.transform.position);
                              if (tmpDist < distance || !track)
                              {
                                    track = tp;
                                    distance = tmpDist;
                              }
                        }
                  }
            }


      }

      public override void OnInteraction()
      {
            if (powered)
            {
                  if (!_anim)
                        _anim = this.GetComponentInChildren<Animator>();

                  if (_anim)
                  {
                        _anim.SetTrigger(pressState);
                  }

                  // Control panel buttons still animate and play sounds but never move carts.
                  if (!isControlPanel)
                  {
                        foreach (DrillCart cart in _drillCarts)
                        {
                              if (Vector3.Distance(cart.transform.position, track.transform.position) < _cartDistance)
                              {
                                    cart.moveTrigger = true;
                              }
                        }
                  }

                  this._damage = 0f;

            }

            PlayInteractionSound();
            base.OnInteraction();

            // After a Key interaction the button is made usable again unless singleInteraction is
            // set.
            if (_lastToolInteracted == ToolType.Key && !singleInteraction)
                  enableInteraction = true;
      }

}
