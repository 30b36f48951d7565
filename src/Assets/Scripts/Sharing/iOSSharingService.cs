/*
 * Adds nothing beyond the SharingService base behaviour.
 */
using UnityEngine;

public class iOSSharingService : SharingService
{
	public iOSSharingService() : base()
	{
		
	}
}
