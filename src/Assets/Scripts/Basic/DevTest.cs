/*
 * Shows the accelerometer reading in the attached GUIText, refreshing every updateInterval seconds
 * instead of every frame; the countdown is reset, not carried over.
 */
using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class DevTest : MonoBehaviour
{
	GUIText _text;
	public float updateInterval = 0.5F;
	float _timeleft;
	
	void Start()
	{
		_text = GetComponent<GUIText>();
	    _timeleft = updateInterval;  
	}
	
	void Update()
	{
		_timeleft -= Time.deltaTime;
		
		if(_timeleft <= 0.0)
		{
			string o = Input.acceleration.ToString();
			_text.text = o;
			_timeleft = updateInterval;
		}
	}
}
