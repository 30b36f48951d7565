/*
 * Adds nothing beyond the SharingService base behaviour.
 */
using UnityEngine;

public class WindowsSharingService : SharingService
{

	public WindowsSharingService() : base()
	{
	
	}
}
