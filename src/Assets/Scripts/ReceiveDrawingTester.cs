/*
 * Debug hook: when the flag is set at wake or on any later frame, the stored id is sent once to
 * SharingService.OnDrawing and the flag is cleared.
 */
using UnityEngine;

public class ReceiveDrawingTester : MonoBehaviour
{
	public bool _recieveTestDrawing;

	public string recieveID = "b6bad1f021e140988ed89bfb951ffc76";

	private void Awake()
	{
		if (_recieveTestDrawing)
		{
			_recieveTestDrawing = false;
			SharingService.instance.OnDrawing(recieveID);
		}
	}

	private void Update()
	{
		if (_recieveTestDrawing)
		{
			_recieveTestDrawing = false;
			SharingService.instance.OnDrawing(recieveID);
		}
	}
}
