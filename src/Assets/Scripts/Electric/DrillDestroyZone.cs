/*
 * Trigger zone that breaks a wall when a drill cart drives into it. Entry by a collider tagged
 * "Drill" that carries a DrillCart slows the cart, starts a looping sound, camera shake and
 * particles, and starts a countdown in Update. The wall is broken by DestroyWall either when the
 * countdown reaches zero or as soon as the drill leaves the trigger, whichever happens first.
 * _destroyed then blocks any further entry or exit handling. An optional cutscene on entry also
 * disables the level puzzle controller and clears bats and rats from the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrillDestroyZone : MonoBehaviour
{
      private AudioSource _audioSource;

      /// <summary>
      /// _destroying is true only while the countdown is running; _destroyed marks the wall as
      /// already broken so later trigger events do nothing.
      /// </summary>
      private bool _destroying;
      private bool _destroyed;

      /// <summary>
      /// Seconds the drill must stay inside before the wall breaks; Update subtracts from this
      /// field directly, so the configured value is used up rather than reset.
      /// </summary>
      public float destroyTime = 5;

      public GameObject wall;

      private DrillCart _drill;
      public Cutscene playOnEnter;

      public bool destroyDrill;

      public GameObject[] particleContainers;

      public AudioClip wallDestroySound;

      public bool secret;

      public List<EventDelegate> callMethods = new List<EventDelegate>();

      void Awake()
      {
            _audioSource = GetComponent<AudioSource>();
      }

      // Update is called once per frame
      void Update()
      {
            if (_destroying)
            {
                  // With the default of 5 at 60 frames per second, the wall breaks after roughly
                  // 300 frames of contact.
                  destroyTime -= Time.deltaTime;
                  if (destroyTime <= 0)
                  {
                        DestroyWall();
                        _destroying = false;
                  }
            }
      }

      void OnTriggerEnter(Collider other)
      {
            // The tag alone is not enough: the collider must also carry a DrillCart, or nothing
            // starts.
            if (other.tag == "Drill" && !_destroyed)
            {
                  var drill = other.GetComponent<DrillCart>();
                  if (drill)
                  {
                        _drill = drill;
                        _drill.slow = true;
                        _destroying = true;

                        if (playOnEnter)
                        {
                              // Besides the cutscene, this branch disables
                              // PuzzleControllerLevel3Bottom if one exists, calls Die on every
                              // EnemyBat, destroys every enabled EnemyVatBat and destroys every
                              // EnemyVatRat.
                              CutsceneController.instance.StartCutscene(playOnEnter);
                              PuzzleControllerLevel3Bottom puzzle3bottom = GameObject.FindObjectOfType<PuzzleControllerLevel3Bottom>();

                              if(puzzle3bottom)
                              {
                                    puzzle3bottom.enabled = false;
                              }
                              else
                              {
                                    Debug.Log("No puzzle controller found!!!");
                              }

                              foreach(EnemyBat bat in EnemyBat.FindObjectsOfType<EnemyBat>())
                              {
                                    bat.Die();
                              }

                              foreach (EnemyVatBat bat in EnemyVatBat.FindObjectsOfType<EnemyVatBat>())
                              {
                                    if(bat.enabled)
                                          Destroy(bat.gameObject);
                              }

                              foreach (EnemyVatRat bat in EnemyVatRat.FindObjectsOfType<EnemyVatRat>())
                              {
                                    Destroy(bat.gameObject);
                              }
                        }

                        // Only marks the cart here; the actual Break call waits until DestroyWall
                        // runs.
                        if (destroyDrill)
                              _drill.destroying = true;

                        if (particleContainers.Length > 0)
                        {
                              foreach (GameObject g in particleContainers)
                              {
                                    g.SetActive(true);
                              }
                        }

                        // This sound is stopped in DestroyWall and replaced by the one-shot
                        // wallDestroySound.
                        _audioSource.Play();

                        MainCamera.instance.Shake(0.05f, 10);
                  }
            }
      }

      /// <summary>
      /// Leaving before the countdown ends breaks the wall immediately; exits after the wall is
      /// down are ignored.
      /// </summary>
      void OnTriggerExit(Collider other)
      {
            if (other.tag == "Drill" && !_destroyed)
            {
                  DestroyWall();
            }
      }

      /// <summary>
      /// Each child of wall has its active state inverted, so children that start active disappear
      /// and children that start inactive appear.
      /// </summary>
      public void DestroyWall()
      {
            MainCamera.instance.Shake(0.1f, 1.00f);
            _audioSource.Stop();
            _audioSource.PlayOneShot(wallDestroySound);
            _destroying = false;

            foreach (Transform child in wall.transform)
            {
                  child.gameObject.SetActive(!child.gameObject.activeInHierarchy);
            }

            _destroyed = true;

            // _drill is still null if this runs before any drill has entered, in which case no
            // cart is touched.
            if (_drill)
            {
                  _drill.slow = false;

                  if (destroyDrill)
                  {
                        _drill.Break();
                  }
            }

            if(secret && MusicController.instance)
            {
                  MusicController.instance.SecretFind();
            }

            // The delegate list is only executed when it exists and holds at least one entry.
            if ((callMethods != null) && callMethods.Count > 0)
            {
                  EventDelegate.Execute(callMethods);
            }

      }
}
