/*
 * Falling spike given an instant velocity of (1, -2, -2) on Start. When it hits a collider tagged
 * "Launcher", it interacts with that object's InteractLauncher with no tool and no colour.
 */
using UnityEngine;

public class WallSpikeFalling : MonoBehaviour
{
      void Start()
      {
            GetComponent<Rigidbody>().AddForce(1, -2, -2, ForceMode.VelocityChange);
      }

      private void OnCollisionEnter(Collision collision)
      {
            Collider col = collision.collider;
            if (col.tag == "Launcher") //knock out hook
            {
                  // Any collider tagged "Launcher" must carry an InteractLauncher component.
                  col.GetComponent<InteractLauncher>().Interact(ToolType.None, 1f, EpicColor.None, null);
            }
      }
}
