// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and a UnityEvent whose Invoke runs its listeners in order.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) => listeners.Add(call);

		public void RemoveAllListeners() => listeners.Clear();

		public void Invoke()
		{
			foreach (var call in listeners.ToArray()) call();
		}
	}
}
