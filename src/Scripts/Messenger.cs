/*
 * Provides a string-keyed publish/subscribe bus. A Message carries a required sender and a text,
 * and the single Messenger component keeps a list of handlers per key, which Publish calls in
 * subscription order.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Message
{
	public object sender;
	public string message;

	public Message(object sender, string message) {
		if (sender == null) throw new ArgumentNullException("sender");
		this.sender = sender;
		this.message = message;
	}
}

// Message bus implementation
public sealed class Messenger : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null before the component wakes and after it
	/// is destroyed.
	/// </summary>
	public static Messenger instance;

	private readonly Dictionary<String, List<Action<Message>>> _messages = new Dictionary<String, List<Action<Message>>>();

	void Awake() {
		instance = this;
	}

	void OnDestroy() {
		instance = null;
	}

	public void Subscribe(string key, Action<Message> deliveryAction) {
		if (deliveryAction == null) throw new ArgumentException("deliveryAction is null");

		List<Action<Message>> allSubscribers;

		if (!_messages.TryGetValue(key, out allSubscribers)) {
			allSubscribers = new List<Action<Message>>();
			_messages[key] = allSubscribers;
		}

		// Duplicates are kept, so a handler subscribed twice runs twice per publish.
		allSubscribers.Add(deliveryAction);
	}

	public void Unsubscribe(string key, Action<Message> deliveryAction) {
		if (deliveryAction == null) throw new ArgumentException("deliveryAction is null");

		List<Action<Message>> allSubscribers;

		if (_messages.TryGetValue(key, out allSubscribers)) {
			if (allSubscribers.Count > 0) {
				try {
					// Removes only the first matching handler; unknown keys are ignored.
					allSubscribers.Remove(deliveryAction);
				} catch {
				}
			}
		}
	}

	public void Publish(String key, Message message) {
		List<Action<Message>> allSubscribers;

		if (_messages.TryGetValue(key, out allSubscribers)) {
			if (allSubscribers.Count > 0) {
				for (int i = 0; i < allSubscribers.Count; i++) {
					// An exception thrown by a handler propagates, and the remaining handlers are
					// not called.
					allSubscribers[i].Invoke(message);
				}
			}
		}
	}
}
