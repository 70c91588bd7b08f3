/*
 * Keeps a list of callbacks for each PURCHASE_EVENTS value and calls them in order when
 * TriggerEvent fires. When unique is set, a listener already in the list is not added again;
 * otherwise each add causes one more call.
 */
using System.Collections.Generic;
using UnityEngine.Events;

public class EventController : Singleton<EventController> {
	private Dictionary<PURCHASE_EVENTS, List<UnityAction>> listeners = new Dictionary<PURCHASE_EVENTS, List<UnityAction>>();

	public void StartListening(PURCHASE_EVENTS eventName, UnityAction listener, bool unique = false) {
		if (!listeners.ContainsKey(eventName)) {
			listeners[eventName] = new List<UnityAction>();
		}
		if (!unique || !listeners[eventName].Contains(listener)) {
			listeners[eventName].Add(listener);
		}
	}

	public void StopListening(PURCHASE_EVENTS eventName, UnityAction listener) {
		if (listeners.ContainsKey(eventName)) {
			// Remove drops only the first matching entry, so a listener added twice still fires
			// once.
			listeners[eventName].Remove(listener);
		}
	}

	public void TriggerEvent(PURCHASE_EVENTS eventName) {
		if (listeners.ContainsKey(eventName)) {
			// The loop runs over a copy, so a listener may start or stop listening while it is
			// being called.
			foreach (UnityAction listener in listeners[eventName].ToArray()) {
				listener();
			}
		}
	}

	public override void ResetSingleton() {
		// Every listener of every event is dropped.
		listeners.Clear();
	}
}
