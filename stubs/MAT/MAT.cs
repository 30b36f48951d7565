// Stand-in for the MobileAppTracking (TUNE) Unity plugin: calls are recorded; no deep link arrives unless a test raises one.
using System;
using System.Collections.Generic;

namespace MATSDK
{
	public class MATEvent
	{
		public string name;
		public string attribute1;
	}

	public class MATDelegate : UnityEngine.MonoBehaviour
	{
		public static Action<string> DeepLinkReceived;
	}

	public static class MATBinding
	{
		// Every call made to the SDK, e.g. "Init <id> <key>", "MeasureSession", "MeasureEvent share".
		public static readonly List<string> Calls = new List<string>();
		public static void Init(string advertiserId, string conversionKey) => Calls.Add("Init " + advertiserId + " " + conversionKey);
		public static void MeasureSession() => Calls.Add("MeasureSession");
		public static void CheckForDeferredDeeplinkWithTimeout(double timeoutMillis) => Calls.Add("CheckForDeferredDeeplinkWithTimeout " + timeoutMillis);
		public static void MeasureEvent(string eventName) => Calls.Add("MeasureEvent " + eventName);
		public static void MeasureEvent(MATEvent tuneEvent) => Calls.Add("MeasureEvent " + tuneEvent.name + " " + tuneEvent.attribute1);
	}
}
