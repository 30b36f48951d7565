/*
 * Deletes every saved PlayerPrefs key when the button is pressed.
 */
using UnityEngine;

public class UIDeleteDataButton : MonoBehaviour
{
	public void Delete()
	{
		PlayerPrefs.DeleteAll();
	}
}
