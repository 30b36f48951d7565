/*
 * Pole that keeps a PageFragments collectable locked until it has been hit three times. Awake
 * disables collection and finds a child IceableBounds. While not frozen, Update freezes it, firing
 * the "Freeze" trigger, when that ice is set or when no pageFragments is assigned. OnHit animates
 * the pole and dropper, clears the ice and frozen state, and unlocks collection from the third
 * hit.
 */
using UnityEngine;

public class WeatherPole : MonoBehaviour
{

      public Transform lickTarget;
      public PageFragments pageFragments;

      public Animator pageDropper;
      public Animator poleAnimator;

      private IceableBounds _iceable;

      private int _hitCount;
      private bool _frozen;

      public int hitCount
      {
            get { return _hitCount; }
      }

      public bool frozen
      {
            get { return _frozen; }
      }

      private void Awake()
      {
            _iceable = GetComponentInChildren<IceableBounds>();

            if (pageFragments)
            {
                  pageFragments.canCollect = false;
            }
      }

      void Update()
      {
            //if something is freezing this thing, let that freeze keep it from gettings knocked
            if (!_frozen)
            {
                  // With no pageFragments the pole freezes on its first Update and stays frozen
                  // until hit.
                  if ((_iceable && _iceable.iced) || (!pageFragments))
                  {
                        _frozen = true;
                        poleAnimator.SetTrigger("Freeze");
                  }
            }
      }

      public void OnHit()
      {
            if (pageDropper)
            {
                  pageDropper.SetTrigger("Hit");
            }

            _hitCount++;
            if (_iceable)
                  _iceable.iced = false;
            // Clearing both flags lets Update refreeze on a later frame only if the ice is set
            // again.
            _frozen = false;
            poleAnimator.SetTrigger("Hit");
            // Example: hits one and two only animate; the third sets canCollect, and later hits
            // leave it true.
            if (pageFragments && _hitCount >= 3)
                  pageFragments.canCollect = true;
      }

}
