// Stand-in for the Unity player loop: lifecycle messages by name, coroutines, Invoke, destroys and scene loads, frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class Engine
	{
		internal sealed class SceneData { public string name; public int buildIndex = -1; public bool loaded = true; }
		internal sealed class InvokeEntry { public MonoBehaviour owner; public string method; public float at, repeat; }
		sealed class PendingLoad { public string name; public LoadSceneMode mode; public AsyncOperation op; public int frames; }

		internal static readonly List<SceneData> scenes = new List<SceneData>();
		internal static SceneData activeScene, DontDestroyScene;
		static SceneData building;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<PendingLoad> loads = new List<PendingLoad>(), asyncLoads = new List<PendingLoad>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static int deferDepth;
		static bool inFrame, sceneLoaded;
		static float fixedAccumulator;

		static Engine() => Reset();

		internal static void Reset()
		{
			foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
			loads.Clear(); asyncLoads.Clear(); scenes.Clear();
			DontDestroyScene = new SceneData { name = "DontDestroyOnLoad" };
			activeScene = new SceneData { name = "Untitled" };
			scenes.Add(activeScene);
			building = null; deferDepth = 0; inFrame = sceneLoaded = false; fixedAccumulator = 0f;
			Time.time = Time.unscaledTime = Time.frameDelta = Time.unscaledDelta = 0f;
			Time.frameCount = 0; Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f; Time.inFixedStep = false;
		}

		internal static GameObject[] LiveObjects() => objects.ToArray();

		internal static void Register(GameObject go)
		{
			go.sceneData = building ?? activeScene;
			objects.Add(go);
		}

		internal static void Unregister(GameObject go)
		{
			objects.Remove(go);
			foreach (var mb in go.components.OfType<MonoBehaviour>()) behaviours.Remove(mb);
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.go = go;
			go.components.Add(c);
			if (c is MonoBehaviour mb && !go.isAsset)
			{
				behaviours.Add(mb);
				if (deferDepth == 0 && go.activeInHierarchy) Awaken(mb);
			}
		}

		internal static void MoveToScene(GameObject go, SceneData scene)
		{
			go.sceneData = scene;
			foreach (var child in go.transform.children) MoveToScene(child.gameObject, scene);
		}

		internal static void Deferred(Action build)
		{
			deferDepth++;
			try { build(); }
			finally { deferDepth--; }
			if (deferDepth > 0) return;
			foreach (var go in LiveObjects())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
						if (!mb.awoken && !mb.destroyed && go.activeInHierarchy) Awaken(mb);
		}

		static void Awaken(MonoBehaviour mb)
		{
			mb.awoken = true;
			Call(mb, "Awake");
			if (mb.isEnabled && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, "OnEnable");
		}

		static IEnumerable<GameObject> Tree(GameObject go, bool onlyActiveSelf)
		{
			yield return go;
			foreach (var child in go.transform.children.ToArray())
				if (!onlyActiveSelf || child.gameObject.active)
					foreach (var g in Tree(child.gameObject, onlyActiveSelf)) yield return g;
		}

		internal static void ActiveChanged(GameObject go, bool becameActive)
		{
			if (go.isAsset) return;
			foreach (var g in Tree(go, true).ToArray())
				foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
				{
					if (mb.destroyed) continue;
					if (becameActive)
					{
						if (!mb.awoken) { if (deferDepth == 0) Awaken(mb); }
						else if (mb.isEnabled) Call(mb, "OnEnable");
					}
					else
					{
						if (mb.awoken && mb.isEnabled) Call(mb, "OnDisable");
						StopCoroutines(mb, c => true);
					}
				}
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.awoken || mb.go.isAsset || !mb.go.activeInHierarchy) return;
			Call(mb, mb.isEnabled ? "OnEnable" : "OnDisable");
		}

		// Messages, found by name on the script's class or its bases, with one argument or none, as Unity does.
		static MethodInfo[] Methods(Type type, string name)
		{
			var key = (type, name);
			if (methodCache.TryGetValue(key, out var found)) return found;
			found = new MethodInfo[0];
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var declared = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition).ToArray();
				if (declared.Length > 0) { found = declared; break; }
			}
			return methodCache[key] = found;
		}

		internal static MethodInfo FindMethod(Type type, string name, int argc) => Methods(type, name).FirstOrDefault(m => m.GetParameters().Length == argc);

		static MethodInfo Match(Type type, string name, object value)
		{
			var methods = Methods(type, name);
			return methods.FirstOrDefault(m => m.GetParameters().Length == 1 && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
				?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
		}

		static bool Call(MonoBehaviour mb, string name) => Message(mb, name, null);

		internal static bool Message(MonoBehaviour mb, string name, object value)
		{
			var m = Match(mb.GetType(), name, value);
			if (m == null) return false;
			try
			{
				var result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : null);
				if (result is IEnumerator routine) StartCoroutine(mb, routine, null);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		// Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = mb, routine = routine, methodName = name };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(c); return; }
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { Finish(c); return; }
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.waitingFor = y;
				c.yieldFrame = Time.frameCount;
				if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines.Where(c => c.owner == mb && which(c)).ToArray()) Finish(c);
		}

		static bool Ready(Coroutine c)
		{
			switch (c.waitingFor)
			{
				case WaitForFixedUpdate _: case WaitForEndOfFrame _: return false;
				case WaitForSeconds _: return Time.frameCount > c.yieldFrame && Time.time >= c.resumeAt;
				case Coroutine other: return other.done;
				case AsyncOperation op: return op.isDone;
				default: return Time.frameCount > c.yieldFrame;
			}
		}

		static void ResumeCoroutines(Func<Coroutine, bool> ready)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (!c.owner) { Finish(c); continue; }
				if (ready(c)) Advance(c);
			}
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) =>
			invokes.Add(new InvokeEntry { owner = mb, method = method, at = Time.time + time, repeat = repeat });

		static void RunInvokes()
		{
			foreach (var e in invokes.ToArray())
			{
				if (!e.owner) { invokes.Remove(e); continue; }
				if (Time.time < e.at || !e.owner.go.activeInHierarchy) continue;
				if (e.repeat < 0f) invokes.Remove(e); else e.at += e.repeat;
				Call(e.owner, e.method);
			}
		}

		// Destroys
		internal static void ScheduleDestroy(Object obj, float delay) => destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				var all = Tree(go, false).ToArray();
				var active = all.Where(g => g.activeInHierarchy && !g.isAsset).ToArray();
				foreach (var g in active)
					foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
						if (mb.awoken && mb.isEnabled) Call(mb, "OnDisable");
				foreach (var g in all)
					foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
						if (mb.awoken) Call(mb, "OnDestroy");
				foreach (var g in all)
				{
					foreach (var c in g.components) { c.destroyed = true; if (c is MonoBehaviour mb) StopCoroutines(mb, r => true); }
					Unregister(g);
					g.destroyed = true;
				}
				go.transform.parent?.children.Remove(go.transform);
			}
			else if (obj is Component c)
			{
				if (c.go == null) { c.destroyed = true; return; }
				if (c is MonoBehaviour mb && mb.awoken)
				{
					if (mb.isEnabled && mb.go.activeInHierarchy) Call(mb, "OnDisable");
					Call(mb, "OnDestroy");
					StopCoroutines(mb, r => true);
				}
				if (c is MonoBehaviour b) behaviours.Remove(b);
				c.go.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		static void ProcessDestroys()
		{
			foreach (var d in destroyQueue.ToArray())
				if (d.Value <= Time.time)
				{
					destroyQueue.Remove(d);
					if (d.Key) DestroyNow(d.Key);
				}
		}

		// Scenes
		internal static void RequestLoad(string name, LoadSceneMode mode, AsyncOperation op)
		{
			var load = new PendingLoad { name = name, mode = mode, op = op };
			if (op != null) asyncLoads.Add(load);
			else if (inFrame) loads.Add(load);
			else DoLoad(load);
		}

		static void DoLoad(PendingLoad load)
		{
			// As in Unity, the first scene (loaded into a world where nothing was built yet) gets no OnLevelWasLoaded.
			bool first = !sceneLoaded && objects.Count == 0;
			if (load.mode == LoadSceneMode.Single)
			{
				foreach (var go in LiveObjects())
					if (!go.destroyed && go.transform.parent == null && go.sceneData != DontDestroyScene) DestroyNow(go);
				foreach (var s in scenes) s.loaded = false;
				scenes.Clear();
			}
			var scene = new SceneData { name = load.name, buildIndex = Headless.BuildIndex(load.name) };
			scenes.Add(scene);
			if (load.mode == LoadSceneMode.Single) activeScene = scene;
			Headless.builders.TryGetValue(load.name, out var builder);
			building = scene;
			try { Deferred(() => builder?.Invoke()); }
			finally { building = null; }
			if (load.mode == LoadSceneMode.Single && !first)
				foreach (var mb in behaviours.ToArray())
					if (mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) Message(mb, "OnLevelWasLoaded", scene.buildIndex);
			sceneLoaded = true;
			if (load.op != null) { load.op.progress = 1f; load.op.isDone = true; }
		}

		static void AdvanceAsyncLoads()
		{
			foreach (var load in asyncLoads.ToArray())
			{
				load.op.progress = Math.Min(0.9f, load.op.progress + 0.3f);
				if (++load.frames >= 4) { asyncLoads.Remove(load); loads.Add(load); }
			}
		}

		internal static void SendToAll(string message, object value)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) Message(mb, message, value);
		}

		// One frame of the player loop.
		static void ForEach(string message)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.started && mb.isEnabled && !mb.destroyed && mb.go.activeInHierarchy && Methods(mb.GetType(), message).Length > 0)
					Call(mb, message);
		}

		static void RunStarts()
		{
			foreach (var mb in behaviours.ToArray())
				if (!mb.started && mb.awoken && mb.isEnabled && !mb.destroyed && mb.go.activeInHierarchy)
				{
					mb.started = true;
					Call(mb, "Start");
				}
		}

		internal static void Frame(float dt)
		{
			inFrame = true;
			try
			{
				Time.frameCount++;
				Time.unscaledDelta = dt;
				Time.unscaledTime += dt;
				Time.frameDelta = dt * Time.timeScale;
				Time.time += Time.frameDelta;
				Input.BeginFrame();
				AdvanceAsyncLoads();
				RunStarts();
				fixedAccumulator += Time.frameDelta;
				while (Time.timeScale > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
				{
					fixedAccumulator -= Time.fixedDeltaTime;
					Time.inFixedStep = true;
					try
					{
						ForEach("FixedUpdate");
						Physics.Simulate(Time.fixedDeltaTime);
						ResumeCoroutines(c => c.waitingFor is WaitForFixedUpdate);
					}
					finally { Time.inFixedStep = false; }
				}
				RunStarts();
				ForEach("Update");
				RunInvokes();
				ResumeCoroutines(Ready);
				ForEach("LateUpdate");
				ForEach("OnGUI");
				ResumeCoroutines(c => c.waitingFor is WaitForEndOfFrame);
				ProcessDestroys();
			}
			finally { inFrame = false; }
			foreach (var load in loads.ToArray()) { loads.Remove(load); DoLoad(load); }
		}
	}
}
