/*
 * While strobeOn is set, pulses a light between its starting intensity and minIntensity and shifts
 * its colour toward a white mixed with purple; when strobeOn is cleared, it restores the starting
 * intensity. StobeOn turns the strobe on and fades each light in disableLights to zero in turn,
 * then deactivates it.
 */
using UnityEngine;
using System.Collections;

public class StrobeLight : MonoBehaviour {
	public bool 		strobeOn;
	public float 		strobeTime = 1f;
	public float		minIntensity = 0.2f;
	public Light[]		disableLights;

	private float		_strobeCounter;
	private Light		_light;
	private float		_startingIntensity;
	private Color		_darkColor;

	// Use this for initialization
	void Start () {
		_light					= GetComponent<Light>();
		_startingIntensity		= _light.intensity;
		_strobeCounter			= strobeTime;
		_darkColor				= Color.Lerp(Color.white, EpicColors.LightPurple, 0.35f);
	}
	
	// Update is called once per frame
	void Update () {
		if (strobeOn) {
			if (_strobeCounter > 0) {
				_strobeCounter	-= Time.deltaTime;
			} else  {
				_strobeCounter	= strobeTime;
			}
			// fiddly interp by half-time
			float half	= strobeTime / 2;
			// t rises from 0 to 1 and back over one period. With strobeTime 1 and half 0.5, a
			// counter of 0.75 or 0.25 gives t = 0.5, and a counter of 0.5 gives t = 1, the dimmest
			// point.
			float	t	= (_strobeCounter < half) ? (_strobeCounter / half) : ((strobeTime - _strobeCounter) / half);
			_light.intensity	= Mathf.Lerp(_startingIntensity, minIntensity, t);
			_light.color		= Color.Lerp(Color.white, _darkColor, t);
		} else {
			if (_light.intensity != _startingIntensity) {
				_light.intensity = _startingIntensity;
			}
		}
	}

	public void StobeOn() {
		strobeOn			= true;
		StartCoroutine(DimLights());
	}

	public IEnumerator DimLights() {
		for (int i = 0; i < disableLights.Length; i++) {
			while (disableLights[i].intensity > 0) {
				disableLights[i].intensity	-= Time.deltaTime / 3;
				yield return null;
			}
			disableLights[i].gameObject.SetActive(false);
		}
	}
}
