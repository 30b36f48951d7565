/*
 * Adds nothing beyond the FileService base behaviour.
 */
using UnityEngine;
using MATWP8;

public class WindowsFileService : FileService
{

	public WindowsFileService() : base()
	{

	}

}
