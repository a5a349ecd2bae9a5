// Part of the stand-in for the Unity engine: UnityEvent and UnityAction, invoking their listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		private readonly List<UnityAction> _listeners = new List<UnityAction>();
		internal readonly List<PersistentCall> _persistentCalls = new List<PersistentCall>();

		public void AddListener(UnityAction call) { _listeners.Add(call); }
		public void RemoveAllListeners() { _listeners.Clear(); }

		// The inspector's calls first, then those added at run time (RemoveAllListeners leaves the inspector's).
		public void Invoke()
		{
			foreach (PersistentCall call in _persistentCalls.ToArray())
			{
				call._call.DynamicInvoke(call._argument);
			}
			foreach (UnityAction call in _listeners.ToArray())
			{
				call();
			}
		}
	}

	// A call the inspector sets on an event: a method of an object of the scene or prefab and its argument (a copy of
	// the prefab calls the copy's object).
	internal sealed class PersistentCall
	{
		internal Delegate _call;
		internal object _argument;
	}
}
