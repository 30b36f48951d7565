// Stand-in for UnityEngine.Events (UnityEvent with runtime and persistent listeners, really invoked) and EventSystems.EventTrigger.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public abstract class UnityEventBase
	{
		internal readonly List<KeyValuePair<Object, string>> persistent = new List<KeyValuePair<Object, string>>();

		// What the inspector would have wired: the host and tests fill it.
		public void AddPersistentListener(Object target, string methodName) => persistent.Add(new KeyValuePair<Object, string>(target, methodName));
		public int GetPersistentEventCount() => persistent.Count;
		public Object GetPersistentTarget(int index) => index >= 0 && index < persistent.Count ? persistent[index].Key : null;
		public string GetPersistentMethodName(int index) => index >= 0 && index < persistent.Count ? persistent[index].Value : "";

		protected void InvokePersistent()
		{
			foreach (var call in persistent.ToArray())
				if (call.Key) call.Key.GetType().GetMethod(call.Value, Type.EmptyTypes)?.Invoke(call.Key, null);
		}
	}

	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] List<UnityAction> calls;
		List<UnityAction> Calls => calls ?? (calls = new List<UnityAction>());
		public void AddListener(UnityAction call) => Calls.Add(call);
		public void RemoveListener(UnityAction call) => Calls.Remove(call);
		public void Invoke()
		{
			InvokePersistent();
			foreach (var call in Calls.ToArray()) call();
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventTrigger : MonoBehaviour
	{
		public class TriggerEvent : Events.UnityEventBase { }
	}
}
