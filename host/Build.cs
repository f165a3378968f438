using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// What a scene builder uses to create objects as a Unity scene would hold them.
/// </summary>
public static class Build
{
	/// <summary>A UI object (with a RectTransform) under the parent, or a root when the parent is null.</summary>
	public static GameObject UI(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		go.AddComponent<RectTransform>();
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>A root object named "Canvas" with its Canvas, as the UI of every scene has.</summary>
	public static GameObject Canvas()
	{
		GameObject canvas = UI("Canvas");
		canvas.AddComponent<Canvas>();
		return canvas;
	}

	public static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return UI(name, parent).AddComponent<T>();
	}

	/// <summary>A button whose click (set as in the editor) runs the given action.</summary>
	public static Button Button(string name, Transform parent, UnityAction onClick)
	{
		GameObject go = UI(name, parent);
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		if (onClick != null)
			button.onClick.AddListener(onClick);
		Add<Text>("Text", go.transform);
		return button;
	}

	/// <summary>Hooks the pointer's enter and exit (either action may be null) to the object's
	/// EventTrigger, as its entries set in the editor would.</summary>
	public static void Hover(GameObject go, UnityAction enter, UnityAction exit)
	{
		EventTrigger trigger = go.GetComponent<EventTrigger>();
		if (trigger == null)
			trigger = go.AddComponent<EventTrigger>();
		if (enter != null)
			Entry(trigger, EventTriggerType.PointerEnter, enter);
		if (exit != null)
			Entry(trigger, EventTriggerType.PointerExit, exit);
	}

	static void Entry(EventTrigger trigger, EventTriggerType id, UnityAction action)
	{
		var entry = new EventTrigger.Entry { eventID = id };
		entry.callback.AddListener(data => action());
		trigger.triggers.Add(entry);
	}

	public static Text Text(string name, Transform parent, string text = "")
	{
		Text t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	/// <summary>Gives the component's remaining null references fresh objects of their field's type:
	/// a child object, a child with the component (itself filled), or a blank asset. Links between
	/// controllers, shared objects and prefabs are set by the builder before this.</summary>
	public static T Fill<T>(T component, int depth = 0) where T : Component
	{
		for (Type t = component.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsNotSerialized || f.IsInitOnly || f.IsDefined(typeof(HideInInspector), true)
					|| !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
					continue;
				object value = f.GetValue(component);
				if (value is UnityEngine.Object ? (UnityEngine.Object)value != null : value != null)
					continue;
				object fresh = Fresh(f, component, depth);
				if (fresh != null)
					f.SetValue(component, fresh);
			}
		}
		return component;
	}

	static object Fresh(FieldInfo f, Component owner, int depth)
	{
		Type type = f.FieldType;
		if (type == typeof(GameObject))
			return UI(f.Name, owner.transform);
		if (type == typeof(Transform) || type == typeof(RectTransform))
			return UI(f.Name, owner.transform).transform;
		if (type == typeof(AudioMixer))
			return GameHost.Mixer;
		if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
		{
			Component c = UI(f.Name, owner.transform).AddComponent(type);
			if (c is MonoBehaviour && depth < 2)
				Fill(c, depth + 1);
			return c;
		}
		if (typeof(UnityEngine.Object).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
		{
			var asset = (UnityEngine.Object)Activator.CreateInstance(type);
			asset.name = f.Name;
			return asset;
		}
		return null;
	}
}
