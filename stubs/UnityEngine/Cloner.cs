// Stand-in for the Unity engine's serialization: the defaults a component's serialized fields get when
// it is added, and Instantiate, which copies the serialized fields of a hierarchy and points the
// references inside it at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
	internal static class Serialization
	{
		/// <summary>
		/// Nesting stops after 7 levels, where Unity's serializer allows 10.
		/// </summary>
		const int MaxDepth = 7;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		static bool IsStubType(Type t) { return t.Assembly == typeof(Serialization).Assembly; }

		/// <summary>The fields Unity would serialize: public or [SerializeField], not static, readonly or [NonSerialized].
		/// A stand-in component keeps all its own state in its fields, so all of them count.</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] result;
			if (fieldCache.TryGetValue(type, out result))
				return result;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool stub = IsStubType(t) && typeof(Component).IsAssignableFrom(type);
					if (f.IsNotSerialized || (!stub && f.IsInitOnly))
						continue;
					if (stub || ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType, 0)))
						list.Add(f);
				}
			}
			result = list.ToArray();
			fieldCache[type] = result;
			return result;
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
		}

		internal static bool IsSerializableType(Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType(), depth);
			// A list of lists or of arrays passes here, though Unity's serializer does not
			// serialize such nested collections.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializableType(t.GetGenericArguments()[0], depth);
			if (t.IsValueType)
				return t.IsDefined(typeof(SerializableAttribute), false);
			if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t))
				return true;
			return IsSerializableClass(t);
		}

		internal static object NewInstance(Type t)
		{
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return FormatterServices.GetUninitializedObject(t);
		}

		/// <summary>Null arrays, lists, strings and serializable classes become the empty instances that
		/// Unity would have deserialized.</summary>
		internal static void FillDefaults(object target, int depth = 0)
		{
			if (depth > MaxDepth || IsStubType(target.GetType()))
				return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				Type t = f.FieldType;
				if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(t))
					continue;
				if (t == typeof(string))
					f.SetValue(target, "");
				else if (t.IsArray)
					f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(target, Activator.CreateInstance(t));
				else if (t.IsClass && depth < MaxDepth && (IsSerializableClass(t) || typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t)))
				{
					object value = NewInstance(t);
					FillDefaults(value, depth + 1);
					f.SetValue(target, value);
				}
			}
		}
	}

	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			var go = original as GameObject;
			var comp = original as Component;
			if (go == null && comp == null)
			{
				// Every field is copied, serialized or not, and the objects it points to are
				// shared, whereas Unity's Instantiate copies only serialized data, nested
				// serializable classes included.
				var copy = (Object)CopyObject(original);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = go ?? comp.gameObject;
			bool asset = Engine.BuildingPrefab;
			var map = new Dictionary<object, object>();
			GameObject clone = CreateHierarchy(source, map);
			clone.name = source.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			if (position.HasValue)
				clone.transform.localPosition = position.Value;
			if (parent != null)
				clone.transform.SetParent(parent, worldPositionStays);
			if (!asset)
			{
				foreach (GameObject g in map.Values.OfType<GameObject>())
				{
					g.isAsset = false;
					Engine.Register(g);
				}
				if (parent == null)
					clone.sceneName = Engine.ActiveSceneName;
				foreach (Component c in map.Values.OfType<Component>())
					Engine.ComponentAdded(c);
			}
			return go != null ? (Object)clone : (Object)map[comp];
		}

		static GameObject CreateHierarchy(GameObject source, Dictionary<object, object> map)
		{
			bool building = Engine.BuildingPrefab;
			Engine.BuildingPrefab = true;
			var copy = new GameObject(source.name);
			Engine.BuildingPrefab = building;
			copy.layer = source.layer;
			copy.tag = source.tag;
			if (!source.activeSelf)
				copy.SetActive(false);
			map[source] = copy;
			foreach (Component c in source.components)
			{
				if (c.destroyed)
					continue;
				Component cc = c is RectTransform ? copy.AddComponent(typeof(RectTransform)) : c is Transform ? copy.transform : copy.AttachComponent(c.GetType(), false);
				map[c] = cc;
			}
			Transform st = source.transform;
			Transform ct = copy.transform;
			ct.localPosition = st.localPosition;
			ct.localScale = st.localScale;
			ct.localRotation = st.localRotation;
			// Besides local position, scale and rotation, only sizeDelta is carried over from a
			// RectTransform, while Unity copies its anchors, pivot and other layout too.
			var srt = st as RectTransform;
			if (srt != null)
				((RectTransform)ct).sizeDelta = srt.sizeDelta;
			foreach (Transform child in st.children)
			{
				if (child.destroyed)
					continue;
				GameObject cc = CreateHierarchy(child.gameObject, map);
				cc.transform.parentTransform = ct;
				ct.children.Add(cc.transform);
			}
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Serialization.SerializedFields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
		}

		static object CopyObject(object original)
		{
			object copy = Serialization.NewInstance(original.GetType());
			for (Type t = original.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(copy, f.GetValue(original));
			return copy;
		}

		internal static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			// A null field stays null in the clone, whereas Unity's serializer would give it an
			// empty string, array, list or serializable class instance.
			if (value == null)
				return null;
			Type t = value.GetType();
			if (value is Object)
			{
				object mapped;
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType)
				return value;
			if (value is Delegate)
				return RemapDelegate((Delegate)value, map);
			if (depth > 7)
				return null;
			if (value is Array)
			{
				var a = (Array)value;
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (value is IList && t.IsGenericType)
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)value)
					list.Add(CopyValue(o, map, depth + 1));
				return list;
			}
			var ev = value as UnityEngine.Events.UnityEventBase;
			if (ev != null)
				return ev.CloneFor(map);
			object result = Serialization.NewInstance(t);
			foreach (FieldInfo f in Serialization.SerializedFields(t))
				f.SetValue(result, CopyValue(f.GetValue(value), map, depth + 1));
			return result;
		}

		/// <summary>A lambda's captured objects (and the targets of its captured delegates) that lie inside
		/// the clone point at their copies.</summary>
		static object CopyClosure(object closure, Dictionary<object, object> map)
		{
			object copy = FormatterServices.GetUninitializedObject(closure.GetType());
			foreach (FieldInfo f in closure.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				object value = f.GetValue(closure);
				object mapped;
				if (value is Delegate)
					value = RemapDelegate((Delegate)value, map);
				f.SetValue(copy, value is Object && map.TryGetValue(value, out mapped) ? mapped : value);
			}
			return copy;
		}

		internal static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
		{
			Delegate result = null;
			foreach (Delegate single in d.GetInvocationList())
			{
				object target;
				Delegate mapped = single;
				if (single.Target != null && map.TryGetValue(single.Target, out target))
					mapped = Delegate.CreateDelegate(single.GetType(), target, single.Method);
				else if (single.Target != null && single.Target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false))
					mapped = Delegate.CreateDelegate(single.GetType(), CopyClosure(single.Target, map), single.Method);
				result = Delegate.Combine(result, mapped);
			}
			return result;
		}
	}
}
