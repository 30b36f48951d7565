/*
 * Adds nothing beyond the FileService base behaviour.
 */
using UnityEngine;

public class iOSFileService : FileService
{	
	public iOSFileService() : base()
	{
	}
}
