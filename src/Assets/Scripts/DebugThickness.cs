/*
 * Reads the attached UIInput whenever it changes and, when the text parses as a float, sets the
 * current drawing's thickness.
 */
using UnityEngine;

public class DebugThickness : MonoBehaviour {
	UIInput _input;

	public void Start () {
		_input = GetComponent<UIInput>();
		_input.onChange.Add(new EventDelegate(this,"OnChange"));
	}

	public void OnChange () {
		float result;
		if(float.TryParse(_input.value,out result)) {
			DrawingManager.instance.currentDrawing.thickness = result;
		}
	}
}
