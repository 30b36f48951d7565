// Stand-in for UnityEngine.Analytics: events are recorded, nothing is sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		// Every event sent: its name and data (a transaction is recorded as "Transaction" with productId, amount, currency).
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
			Events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));

		public static void Transaction(string productId, decimal amount, string currency) =>
			CustomEvent("Transaction", new Dictionary<string, object> { { "productId", productId }, { "amount", amount }, { "currency", currency } });
	}
}
