// Stand-in for Unity's Instantiate: clones a GameObject hierarchy and its components' serialized fields, references into the clone remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly engine = typeof(Object).Assembly;

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				var copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject root = null;
			Engine.Deferred(() =>
			{
				root = CloneTree(source, null, map);
				foreach (var pair in map.ToArray())
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
				root.name = source.name + "(Clone)";
				root.transform.position = position ?? source.transform.position;
				root.transform.rotation = rotation ?? source.transform.rotation;
			});
			return original is GameObject ? root : map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			map[source] = clone;
			map[source.transform] = clone.transform;
			if (parent != null) clone.transform.SetParent(parent, false);
			clone.active = source.active;
			clone.transform.localPos = source.transform.localPos;
			clone.transform.localRot = source.transform.localRot;
			clone.transform.localScl = source.transform.localScl;
			foreach (var c in source.components.Skip(1).ToArray())
			{
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				Engine.Attach(clone, copy);
				map[c] = copy;
			}
			foreach (var child in source.transform.children.ToArray()) CloneTree(child.gameObject, clone.transform, map);
			return clone;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
		{
			for (var t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(Object) || t == typeof(Component) || t == typeof(MonoBehaviour)) continue;
				bool engineType = t.Assembly == engine;
				foreach (var f in t.GetFields(Fields))
				{
					if (f.IsLiteral || f.IsInitOnly && !engineType) continue;
					if (!engineType && (!f.IsPublic || f.IsNotSerialized || !Serializable(f.FieldType))) continue;
					f.SetValue(to, Copy(f.GetValue(from), map, depth, engineType));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			return t.Assembly == engine || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object Copy(object value, Dictionary<Object, Object> map, int depth, bool shallow)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
				case string _: return value;
				case Array a:
					var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map, depth + 1, shallow), i);
					return array;
				case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var copy = (IList)Activator.CreateInstance(value.GetType());
					foreach (var e in list) copy.Add(Copy(e, map, depth + 1, shallow));
					return copy;
				case Events.UnityEventBase unityEvent:
					var events = (Events.UnityEventBase)Activator.CreateInstance(value.GetType());
					foreach (var call in unityEvent.persistent) events.persistent.Add(new KeyValuePair<Object, string>((Object)Copy(call.Key, map, depth, shallow), call.Value));
					return events;
			}
			var t = value.GetType();
			if (shallow || t.IsPrimitive || t.IsEnum || t.Assembly == engine || depth > 7 || !t.IsDefined(typeof(SerializableAttribute), false)) return value;
			object clone = t.IsValueType ? value : t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : FormatterServices.GetUninitializedObject(t);
			CopyFields(value, clone, map, depth + 1);
			return clone;
		}
	}
}
