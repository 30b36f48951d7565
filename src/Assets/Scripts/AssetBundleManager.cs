using System;

[Serializable]
public class AssetBundleInfo
{
	public string version;

	public uint crc;

	public byte[] data;

	public string url;
}
