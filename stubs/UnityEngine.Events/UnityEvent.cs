// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent with its listeners. A listener added
// while a scene or prefab is built stands for one set in the editor (persistent): Instantiate copies it
// pointed at the clone, and RemoveAllListeners keeps it, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		protected List<Delegate> persistent = new List<Delegate>();
		protected List<Delegate> runtime = new List<Delegate>();

		protected void Add(Delegate call)
		{
			if (Engine.LoadingScene || Engine.BuildingPrefab)
				persistent.Add(call);
			else
				runtime.Add(call);
		}

		protected IEnumerable<Delegate> Calls() { return persistent.Concat(runtime).ToList(); }

		public void RemoveAllListeners() { runtime.Clear(); }

		internal UnityEventBase CloneFor(Dictionary<object, object> map)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			copy.persistent = persistent.Select(d => Cloner.RemapDelegate(d, map)).ToList();
			return copy;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in Calls())
				call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in Calls())
				call(arg0);
		}
	}
}
