/*
 * A singleton whose Initialize does nothing and whose IsFullScreen always returns true.
 */
using UnityEngine;

public class WindowsSnapService
{
	private WindowsSnapService()
	{
	}

	public static readonly WindowsSnapService instance = new WindowsSnapService();

	public void Initialize()
	{
	}

	public bool IsFullScreen()
	{
		return true;
	}

}
