/*
 * Interactable that only responds fully when its power boxes are all activated. Start treats an
 * empty powerBoxes array as permanently powered and hides whichever indicator light does not match
 * the starting state. Update follows the same all-boxes-active rule as Powerable, switching red
 * and green lights and playing justPoweredClip or powerLostClip on each change. Interactions while
 * powered go to InteractableDestructable; while unpowered only the no-power sound plays.
 * Subclasses read powered to decide what an interaction does.
 */
using UnityEngine;

public class PoweredInteractable : InteractableDestructable
{
      //controls what actually interacts with this object
      public Wireable[] powerBoxes;
      /// <summary>
      /// May be preset true, but Update clears it on the first frame any box is inactive.
      /// </summary>
      public bool powered;

      public GameObject redLight;
      public GameObject greenLight;

      public AudioClip justPoweredClip;
      public AudioClip powerLostClip;
      public AudioClip interactNoPowerClip;

      public override void Start()
      {
            base.Start();
            if (powerBoxes.Length < 1)
            {
                  powered = true;
            }

            // Only the light that does not match the starting state is hidden; the matching one
            // keeps its scene state.
            if (!powered)
            {
                  if (greenLight)
                  {
                        greenLight.SetActive(false);
                  }
            }
            else
            {
                  if (redLight)
                  {
                        redLight.SetActive(false);
                  }
            }

      }

      public override void Update()
      {
            base.Update();
            if (!powered)
            {
                  bool everythingActive = true;
                  // Power is only gained when every box is activated in the same frame.
                  for (int i = 0; i < powerBoxes.Length; i++)
                  {
                        if (!powerBoxes[i].activated)
                        {
                              everythingActive = false;
                        }
                  }

                  if (everythingActive)
                  {
                        powered = true;
                        if (greenLight)
                        {
                              greenLight.SetActive(true);
                        }

                        if (redLight)
                        {
                              redLight.SetActive(false);
                        }

                        if (audioSource && justPoweredClip)
                        {
                              audioSource.PlayOneShot(justPoweredClip);
                        }
                  }
            }
            else //powered = true
            {
                  for (int i = 0; i < powerBoxes.Length; i++)
                  {
                        // There is no break, so when several boxes go inactive together the lights
                        // are set repeatedly and powerLostClip plays once per inactive box.
                        if (!powerBoxes[i].activated)
                        {
                              powered = false;
                              if (greenLight)
                              {
                                    greenLight.SetActive(false);
                              }

                              if (redLight)
                              {
                                    redLight.SetActive(true);
                              }

                              if (audioSource && powerLostClip)
                              {
                                    audioSource.PlayOneShot(powerLostClip);
                              }
                        }
                  }
            }
      }

      /// <summary>
      /// The clip is chosen by the current power state; without an audio source, or without the
      /// chosen clip, nothing plays.
      /// </summary>
      public override void PlayInteractionSound()
      {
            if (audioSource)
            {
                  if (powered)
                  {
                        if (interactClip)
                        {

                              audioSource.PlayOneShot(interactClip);
                        }
                  }
                  else
                  {
                        if (interactNoPowerClip)
                        {

                              audioSource.PlayOneShot(interactNoPowerClip);
                        }
                  }
            }
      }

      /// <summary>
      /// When unpowered the base interaction is skipped entirely, so no base interaction effects
      /// take place.
      /// </summary>
      public override void OnInteraction()
      {
            if (powered)
            {
                  base.OnInteraction();
            }
            else
            {
                  PlayInteractionSound();
            }
      }
}
