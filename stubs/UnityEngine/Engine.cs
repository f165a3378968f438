// Stand-in for the Unity engine's run-time: object lifetimes, messages found by name, the frame loop,
// coroutines, Invoke, deferred Destroy and scene loading. The host drives it through EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal readonly string methodName;
		internal object waitingOn;
		internal float resumeAt;
		internal bool finished;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}
	}

	internal static class Engine
	{
		internal const string DontDestroyScene = "DontDestroyOnLoad";

		class ComponentState
		{
			public bool awoken;
			public bool enabledDelivered;
			public bool started;
		}

		class PendingInvoke
		{
			public MonoBehaviour target;
			public string method;
			public float at;
		}

		class PendingDestroy
		{
			public Object target;
			public float at;
		}

		static readonly List<GameObject> live = new List<GameObject>();
		static readonly Dictionary<Component, ComponentState> states = new Dictionary<Component, ComponentState>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
		static readonly List<Component> loadingComponents = new List<Component>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		internal static string ActiveSceneName = "";
		internal static bool BuildingPrefab;
		internal static bool LoadingScene;
		internal static string PendingScene;

		/// <summary>A fresh start: whatever the last run left behind is gone, and compares equal to null.</summary>
		internal static void Reset()
		{
			foreach (GameObject go in live)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			live.Clear();
			states.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			loadingComponents.Clear();
			ActiveSceneName = "";
			BuildingPrefab = false;
			LoadingScene = false;
			PendingScene = null;
		}

		internal static void Register(GameObject go) { live.Add(go); }

		internal static IEnumerable<GameObject> LiveObjects() { return live.Where(g => !g.destroyed).ToList(); }

		static ComponentState State(Component c)
		{
			ComponentState s;
			if (!states.TryGetValue(c, out s))
			{
				s = new ComponentState();
				states[c] = s;
			}
			return s;
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "::" + name;
			MethodInfo m;
			if (methodCache.TryGetValue(key, out m))
				return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
				if (m != null)
					break;
			}
			methodCache[key] = m;
			return m;
		}

		/// <summary>Calls a message; an exception is logged, as Unity logs it, and the frame goes on.</summary>
		internal static object Send(Component c, string message)
		{
			if (!(c is MonoBehaviour))
				return null;
			MethodInfo m = FindMethod(c.GetType(), message);
			if (m == null)
				return null;
			try
			{
				return m.Invoke(c, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return null;
		}

		internal static void ComponentAdded(Component c)
		{
			if (LoadingScene)
			{
				loadingComponents.Add(c);
				return;
			}
			if (c.owner.activeInHierarchy)
				Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.destroyed)
				return;
			ComponentState s = State(c);
			if (!s.awoken)
			{
				s.awoken = true;
				c.owner.awakened = true;
				Send(c, "Awake");
			}
			var b = c as Behaviour;
			if (b != null && b.enabled && !s.enabledDelivered && !c.destroyed && c.owner.activeInHierarchy)
			{
				s.enabledDelivered = true;
				Send(c, "OnEnable");
			}
		}

		static void Disable(Component c)
		{
			ComponentState s = State(c);
			if (s.enabledDelivered)
			{
				s.enabledDelivered = false;
				Send(c, "OnDisable");
			}
		}

		static List<Component> Hierarchy(GameObject go)
		{
			var list = new List<Component>();
			foreach (Component c in go.GetComponentsInChildren<Component>(true))
				list.Add(c);
			return list;
		}

		internal static void Activate(GameObject go)
		{
			if (LoadingScene)
				return;
			foreach (Component c in Hierarchy(go))
				if (c.owner.activeInHierarchy)
					Wake(c);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in Hierarchy(go))
			{
				if (c.owner.activeInHierarchy)
					continue;
				Disable(c);
				if (c is MonoBehaviour)
					StopCoroutines((MonoBehaviour)c, null);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.owner == null || b.owner.isAsset || LoadingScene || !b.owner.activeInHierarchy)
				return;
			if (b.enabled)
				Wake(b);
			else
				Disable(b);
		}

		// ---- the frame ----

		internal static void Frame(float dt)
		{
			Time.Advance(dt);

			foreach (Behaviour b in Behaviours())
			{
				ComponentState s = State(b);
				if (s.started || !s.awoken || !b.isActiveAndEnabled)
					continue;
				s.started = true;
				var routine = Send(b, "Start") as IEnumerator;
				if (routine != null && !b.destroyed)
					StartCoroutine((MonoBehaviour)b, routine);
			}
			foreach (Behaviour b in Behaviours())
				if (State(b).started && b.isActiveAndEnabled)
					Send(b, "Update");

			foreach (PendingInvoke inv in invokes.ToList())
			{
				if (inv.at > Time.time)
					continue;
				invokes.Remove(inv);
				if (inv.target != null)
				{
					// If FindMethod finds no method of that name, m is null and the call throws
					// out of Frame, since only TargetInvocationException is caught. Unity instead
					// just logs that the invoked method couldn't be called.
					MethodInfo m = FindMethod(inv.target.GetType(), inv.method);
					try { m.Invoke(inv.target, null); }
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
				}
			}

			ResumeCoroutines(false);

			foreach (Behaviour b in Behaviours())
				if (State(b).started && b.isActiveAndEnabled)
					Send(b, "LateUpdate");

			ResumeCoroutines(true);
			Application.EndOfFrame();

			foreach (PendingDestroy d in destroys.ToList())
			{
				if (d.at > Time.time)
					continue;
				destroys.Remove(d);
				DestroyNow(d.target);
			}

			if (PendingScene != null)
			{
				string scene = PendingScene;
				PendingScene = null;
				SceneManagement.SceneManager.Build(scene);
			}
			Input.EndFrame();
		}

		static List<Behaviour> Behaviours()
		{
			var list = new List<Behaviour>();
			foreach (GameObject go in live.ToList())
			{
				if (go.destroyed || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.components.ToList())
					if (c is MonoBehaviour && !c.destroyed)
						list.Add((Behaviour)c);
			}
			return list;
		}

		// ---- scene loading ----

		internal static void BeginSceneLoad(string name)
		{
			foreach (GameObject go in live.ToList())
				if (!go.destroyed && go.transform.parent == null && go.sceneName != DontDestroyScene)
					DestroyNow(go);
			live.RemoveAll(g => g.destroyed);
			destroys.RemoveAll(d => d.target == null);
			ActiveSceneName = name;
			LoadingScene = true;
		}

		/// <summary>Like Unity after deserializing a scene: Awake and OnEnable on the active objects.</summary>
		internal static void EndSceneLoad()
		{
			LoadingScene = false;
			List<Component> added = loadingComponents.ToList();
			loadingComponents.Clear();
			foreach (Component c in added)
				if (!c.destroyed && c.owner.activeInHierarchy)
					Wake(c);
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName = null)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(owner, routine, methodName);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				if (co.finished)
					return;
				IEnumerator top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (!more)
				{
					co.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					co.stack.Push((IEnumerator)y);
					continue;
				}
				co.waitingOn = y;
				if (y is WaitForSeconds)
					co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
			Finish(co);
		}

		static void Finish(Coroutine co)
		{
			co.finished = true;
			coroutines.Remove(co);
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.finished)
					continue;
				if (co.owner == null)
				{
					Finish(co);
					continue;
				}
				object w = co.waitingOn;
				bool ready;
				if (w is WaitForEndOfFrame)
					ready = endOfFrame;
				else if (endOfFrame)
					ready = false;
				else if (w is WaitForSeconds)
					ready = Time.time >= co.resumeAt;
				else if (w is Coroutine)
					ready = ((Coroutine)w).finished;
				else
					ready = true;
				if (ready)
				{
					co.waitingOn = null;
					Step(co);
				}
			}
		}

		internal static void StopCoroutine(Coroutine co)
		{
			if (co != null)
				Finish(co);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in coroutines.ToList())
				if (ReferenceEquals(co.owner, owner) && (methodName == null || co.methodName == methodName))
					Finish(co);
		}

		internal static void Invoke(MonoBehaviour target, string method, float time)
		{
			invokes.Add(new PendingInvoke { target = target, method = method, at = Time.time + time });
		}

		// ---- destruction ----

		internal static bool IsPendingDestroy(Object obj)
		{
			return destroys.Any(d => ReferenceEquals(d.target, obj));
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			destroys.Add(new PendingDestroy { target = obj, at = Time.time + t });
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			var go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToList())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToList())
					DestroyComponent(c);
				Transform p = go.transform.parent;
				if (p != null)
					p.children.Remove(go.transform);
				go.destroyed = true;
				live.Remove(go);
				return;
			}
			var comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform && !comp.owner.destroyed)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				DestroyComponent(comp);
				comp.owner.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed)
				return;
			ComponentState s = State(c);
			Disable(c);
			if (c is MonoBehaviour)
				StopCoroutines((MonoBehaviour)c, null);
			if (s.awoken)
				Send(c, "OnDestroy");
			c.destroyed = true;
			states.Remove(c);
			invokes.RemoveAll(i => ReferenceEquals(i.target, c));
		}
	}
}
