// Stand-in for UnityEngine.SceneManagement: scenes are built by the builders the host registers (none = an empty scene).
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal readonly Engine.SceneData data;
		internal Scene(Engine.SceneData data) { this.data = data; }
		public string name => data?.name;
		public int buildIndex => data?.buildIndex ?? -1;
		public bool isLoaded => data != null && data.loaded;
		public bool IsValid() => data != null;
		public static bool operator ==(Scene a, Scene b) => a.data == b.data;
		public static bool operator !=(Scene a, Scene b) => a.data != b.data;
		public override bool Equals(object o) => o is Scene s && s.data == data;
		public override int GetHashCode() => data?.GetHashCode() ?? 0;
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene(Engine.activeScene);
		public static Scene GetSceneByName(string name) => new Scene(Engine.scenes.FirstOrDefault(s => s.name == name));
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) return false;
			Engine.activeScene = scene.data;
			return true;
		}
		public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName, LoadSceneMode.Single, null);
		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			Engine.RequestLoad(sceneName, mode, op);
			return op;
		}
	}
}
