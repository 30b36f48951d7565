// Stand-in for Unity's AssetBundleManager sample as the project uses it: the manifest is loaded at once, a level loads through the scene builders.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
	public class LoadedAssetBundle { }

	public class AssetBundleLoadOperation : IEnumerator
	{
		internal AsyncOperation operation;
		public float progress => operation == null ? 1f : operation.progress;
		public bool IsDone() => operation == null || operation.isDone;
		public object Current => null;
		public bool MoveNext() => !IsDone();
		public void Reset() { }
	}

	public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation { }

	public static class Utility
	{
		public static string GetPlatformName() => "StandaloneWindows";
	}

	public class AssetBundleManager : MonoBehaviour
	{
		static readonly Dictionary<string, LoadedAssetBundle> loaded = new Dictionary<string, LoadedAssetBundle>();
		static string baseDownloadingURL;

		public static void SetSourceAssetBundleURL(string absolutePath) => baseDownloadingURL = absolutePath;

		public static AssetBundleLoadManifestOperation Initialize()
		{
			DontDestroyOnLoad(new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>().gameObject);
			loaded[Utility.GetPlatformName()] = new LoadedAssetBundle();
			return new AssetBundleLoadManifestOperation();
		}

		public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
		{
			error = null;
			return loaded.TryGetValue(assetBundleName, out var bundle) ? bundle : null;
		}

		public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
		{
			if (!loaded.ContainsKey(assetBundleName)) loaded[assetBundleName] = new LoadedAssetBundle();
			return new AssetBundleLoadOperation { operation = SceneManager.LoadSceneAsync(levelName, isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single) };
		}
	}
}
