/*
 * Holds a sound clip and exposes the most recently awakened WalkTarget through a static instance,
 * cleared when that object is destroyed.
 */
using UnityEngine;

public class WalkTarget : MonoBehaviour
{
      public AudioClip sound;

      public static WalkTarget instance;
      private void Awake()
      {
            instance = this;
      }

      private void OnDestroy()
      {
            instance = null;
      }
}
