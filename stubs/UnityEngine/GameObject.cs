// Stand-in for the Unity engine (UnityEngine): GameObject, its components and its active state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform transformComponent;
		internal string sceneName;
		internal bool isAsset;
		internal bool awakened;
		bool activeSelfValue = true;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			isAsset = Engine.BuildingPrefab;
			sceneName = isAsset ? null : Engine.ActiveSceneName;
			AttachComponent(typeof(Transform), false);
			if (!isAsset)
				Engine.Register(this);
		}

		public GameObject(string name, params Type[] types) : this(name)
		{
			foreach (Type t in types)
				AddComponent(t);
		}

		public Transform transform { get { return transformComponent; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get
			{
				// A destroyed object reads as inactive here, while Unity throws a
				// MissingReferenceException on any access to a destroyed GameObject.
				if (destroyed || !activeSelfValue)
					return false;
				Transform p = transformComponent.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public UnityEngine.SceneManagement.Scene scene
		{
			get { return new UnityEngine.SceneManagement.Scene(transform.root.gameObject.sceneName); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
				return;
			bool wasActive = activeInHierarchy;
			activeSelfValue = value;
			if (isAsset)
				return;
			if (!wasActive && activeInHierarchy)
				Engine.Activate(this);
			else if (wasActive && !activeInHierarchy)
				Engine.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) && !(transformComponent is RectTransform))
				return ReplaceTransform();
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null)
					AddComponent(req.m_Type0);
			return AttachComponent(type, true);
		}

		internal Component AttachComponent(Type type, bool runMessages)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			if (c is Transform)
				transformComponent = (Transform)c;
			Serialization.FillDefaults(c);
			if (runMessages && !isAsset)
				Engine.ComponentAdded(c);
			return c;
		}

		Component ReplaceTransform()
		{
			Transform old = transformComponent;
			var rt = new RectTransform();
			rt.owner = this;
			old.CopyTo(rt);
			components[components.IndexOf(old)] = rt;
			transformComponent = rt;
			return rt;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed && c.GetType().Name == type)
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		/// <summary>This object first, then its children depth first.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(this, found, includeInactive);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
		{
			if (go.destroyed || (!includeInactive && !go.activeInHierarchy))
				return;
			foreach (Component c in go.components)
				if (!c.destroyed && c is T)
					found.Add((T)(object)c);
			foreach (Transform child in go.transform.children)
				Collect(child.gameObject, found, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy)
					continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null && !(c is Object && (Object)(object)c == null))
					return c;
			}
			return default(T);
		}

		/// <summary>An active object by name, or by a path of names separated by '/'.</summary>
		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy || go.name != path[path.Length - 1])
					continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = path.Length - 2; i >= 0 && match; i--)
				{
					t = t.parent;
					match = t != null && t.name == path[i];
				}
				if (match && (!name.StartsWith("/") || t.parent == null))
					return go;
			}
			return null;
		}
	}
}
