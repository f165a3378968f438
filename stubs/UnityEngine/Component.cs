// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour, Transform and
// RectTransform. Messages (Awake, Start, Update, ...) are found by name and run by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		// As in Unity, where XmlSerializer passes over them, the engine-side properties are not in a
		// component's XML (a map's MapNode list); name is left out here and in Object.
		[XmlIgnore]
		public GameObject gameObject { get { return owner; } }

		[XmlIgnore]
		public Transform transform { get { return owner.transform; } }

		[XmlIgnore]
		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		[XmlIgnore]
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				Engine.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && owner.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		/// <summary>By name: the method of that name is called and its enumerator run.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			var routine = (IEnumerator)Engine.FindMethod(GetType(), methodName).Invoke(this, null);
			return Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }

		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(routine); }

		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		internal void CopyTo(Transform other)
		{
			other.parentTransform = parentTransform;
			if (parentTransform != null)
				parentTransform.children[parentTransform.children.IndexOf(this)] = other;
			other.children.AddRange(children);
			foreach (Transform c in children)
				c.parentTransform = other;
			other.localPosition = localPosition;
			other.localScale = localScale;
			other.localRotation = localRotation;
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentTransform != null)
					t = t.parentTransform;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

		/// <summary>World position: the parents' positions and scales applied to localPosition.</summary>
		public Vector3 position
		{
			// Position and lossyScale here leave every rotation out, unlike Unity, where a
			// parent's rotation also turns the child's offset. The two agree when no parent is
			// rotated: a parent at (10,0,0) with scale 2 puts localPosition (1,0,0) at (12,0,0).
			get
			{
				if (parentTransform == null)
					return localPosition;
				return parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
			}
			set
			{
				if (parentTransform == null)
				{
					localPosition = value;
					return;
				}
				Vector3 s = parentTransform.lossyScale;
				Vector3 d = value - parentTransform.position;
				localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 eulerAngles
		{
			// Unlike Unity, where eulerAngles is the rotation in world space, this stub maps it to
			// localRotation.
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentTransform)
				return;
			Vector3 world = position;
			Vector3 worldScale = lossyScale;
			bool wasActive = owner.activeInHierarchy;
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			else if (newParent != null)
				owner.sceneName = null;
			parentTransform = newParent;
			if (newParent != null)
				newParent.children.Add(this);
			else
				owner.sceneName = Engine.ActiveSceneName;
			if (worldPositionStays)
			{
				position = world;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(ps.x == 0 ? 0 : worldScale.x / ps.x, ps.y == 0 ? 0 : worldScale.y / ps.y, ps.z == 0 ? 0 : worldScale.z / ps.z);
			}
			if (owner.isAsset)
				return;
			if (!wasActive && owner.activeInHierarchy)
				Engine.Activate(owner);
			else if (wasActive && !owner.activeInHierarchy)
				Engine.Deactivate(owner);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }

		public void SetAsLastSibling()
		{
			if (parentTransform != null)
				SetSiblingIndex(parentTransform.children.Count - 1);
		}

		public void SetSiblingIndex(int index)
		{
			// A root transform keeps its place here, unlike Unity, where the sibling index also
			// orders a scene's root objects.
			if (parentTransform == null)
				return;
			parentTransform.children.Remove(this);
			parentTransform.children.Insert(Math.Min(index, parentTransform.children.Count), this);
		}

		/// <summary>A child by name, or a path of names separated by '/'; inactive children included.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
				{
					if (!c.destroyed && c.name == part)
					{
						next = c;
						break;
					}
				}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		/// <summary>
		/// The rect here is always centred on the transform, which Unity gives only for a pivot of
		/// (0.5, 0.5).
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}
}
