/*
 * Adds nothing beyond the PurchaseService base behaviour.
 */
using UnityEngine;
using MATWP8;

public class WindowsPurchaseService : PurchaseService
{
	public WindowsPurchaseService() : base()
	{
	
	}

}
