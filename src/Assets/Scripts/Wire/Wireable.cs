using UnityEngine;
using System.Collections.Generic;

// A power box wires connect to: a source (input false), a machine input (input true), or one side of a converter (converter = the other side).
public class Wireable : MonoBehaviour
{
	public PowerType powerType;
	public bool input;
	public Wireable converter;
	public bool activated;
	public List<WireDrawing> connectedWires = new List<WireDrawing>();

	public void Input(PowerType type)
	{
		if (type != powerType) return;
		bool was = activated;
		activated = true;
		if (input && !was) OnInputActivated();
	}

	// A converter passes power from its fed input side to its output side.
	public void Output()
	{
		if (!converter) return;
		if (input) converter.activated = activated;
		else activated = converter.activated;
	}

	// Re-checks the wires after one was cut or crossed: stays activated only while a live powered wire remains.
	public void Test(bool crossed = false)
	{
		connectedWires.RemoveAll(w => !w || w.destroying);
		bool on = false;
		foreach (WireDrawing w in connectedWires)
			if (w.powerActivated && w.wireState == WireState.Stable && w.powerType == powerType) on = true;
		activated = on;
		if (converter)
		{
			if (input) converter.activated = on;
			else activated = converter.activated;
		}
	}

	protected virtual void OnInputActivated() { }
}
