using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test gets a fresh engine world, its own persistentDataPath and the game's statics as a new process has them;
// the game's plain singletons keep their object but reload from that path.
public abstract class GameTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "epic2-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Headless.Reset(dataPath);
		SceneLoader.levelName = "";
		LevelManager.justUnlocked = false;
	}

	public virtual void Dispose()
	{
		Headless.Reset();
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}

	// A scene object built the way a scene holds it: fields set before Awake runs.
	protected static T Make<T>(string name = null, Action<T> setup = null) where T : Component
	{
		T made = null;
		Headless.Build(() =>
		{
			made = new GameObject(name ?? typeof(T).Name).AddComponent<T>();
			setup?.Invoke(made);
		});
		return made;
	}
}
