/*
 * Tracks whether every Wireable in powerBoxes is activated, rechecked each Update. When all are
 * active while unpowered, powered is set and OnPowered runs once. When any is inactive while
 * powered, powered is cleared and OnUnpowered runs. An empty powerBoxes array counts as all
 * active, so the object powers up on its first Update.
 */
using UnityEngine;

public class Powerable : MonoBehaviour
{

      public bool powered;

      //controls what actually interacts with this object
      public Wireable[] powerBoxes;

      /// <summary>
      /// Subclasses overriding this must call the base for power tracking to continue.
      /// </summary>
      protected virtual void Update()
      {
            if (!powered)
            {
                  bool everythingActive = true;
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
                        OnPowered();
                  }
            }
            else //powered = true
            {
                  for (int i = 0; i < powerBoxes.Length; i++)
                  {
                        // The loop does not stop at the first inactive box, so OnUnpowered runs
                        // once per inactive box in that frame; two boxes dropping together give
                        // two calls.
                        if (!powerBoxes[i].activated)
                        {
                              powered = false;
                              OnUnpowered();

                        }
                  }
            }
      }

      protected virtual void OnPowered()
      { }
      protected virtual void OnUnpowered()
      { }
}
