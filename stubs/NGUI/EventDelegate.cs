// Stand-in for NGUI's EventDelegate: a callback, or a target's method called by name through reflection.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	MonoBehaviour mTarget;
	string mMethodName;
	Callback mCallback;
	MethodInfo mMethod;
	public bool oneShot;

	public EventDelegate(Callback call) { mCallback = call; }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	void Execute()
	{
		if (mCallback != null) { mCallback(); return; }
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return;
		for (System.Type t = mTarget.GetType(); mMethod == null && t != null; t = t.BaseType)
			mMethod = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
		if (mMethod == null) { Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName + "()"); return; }
		try { mMethod.Invoke(mTarget, null); }
		catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot = false)
	{
		EventDelegate d = list.Find(x => x != null && x.mCallback == callback);
		if (d == null) list.Add(d = new EventDelegate(callback) { oneShot = oneShot });
		return d;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		return Add(list, callback);
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count;)
		{
			EventDelegate d = list[i];
			if (d != null)
			{
				d.Execute();
				if (i >= list.Count) break;
				if (list[i] != d) continue;
				if (d.oneShot) { list.RemoveAt(i); continue; }
			}
			i++;
		}
	}
}
