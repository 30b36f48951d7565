/*
 * A click plays the attached audio and activates the linked object, which a coroutine hides again
 * after half a second.
 */
using UnityEngine;
using System.Collections; // Required for IEnumerator

[RequireComponent (typeof(AudioSource))]
public class TouchButtonSound : MonoBehaviour {

  public GameObject enable;

  public virtual void OnMouseDown() {
    GetComponent<AudioSource>().Play();
    enable.SetActive(true);
    StartCoroutine("Stop");
  }

  IEnumerator Stop () {
    yield return new WaitForSeconds(0.5f);
    enable.SetActive(false);
  }
}
