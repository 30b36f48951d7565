/*
 * Serializable bundle metadata (version, checksum, bytes, source URL), plus a static loader that
 * passes typed loads straight to Unity's Resources folder.
 */
using System;

[Serializable]
public class AssetBundleInfo
{
	public string version;

	public uint crc;

	public byte[] data;

	public string url;
}

namespace Epic2AssetBundleManager
{
	public static class AssetBundleManager
	{
		public static T Load<T>(string path) where T : UnityEngine.Object
		{
			return UnityEngine.Resources.Load<T>(path);
		}
	}
}
