// Stand-in for the Unity engine (UnityEngine): the built-in components that src/ reads and writes.
// Audio, animation, particles, renderers, lights and cameras hold state and make no sound or picture; an
// Animator raises the end event of a clip that the host defines (RuntimeAnimatorController).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public abstract class PropertyAttribute : Attribute { }

	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type m_Type0;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) : this(time, value, 0, 0) { }

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
	}

	public class Camera : Behaviour { }

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	public static class RectTransformUtility
	{
		/// <summary>Without a picture the canvas is one unit a pixel, centred on the screen.</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = new Vector2(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f);
			return true;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public Material material;
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
	}

	public class Animator : Behaviour
	{
		internal readonly List<string> triggers = new List<string>();
		public RuntimeAnimatorController runtimeAnimatorController;

		/// <summary>The triggers set so far, in order: what a test reads.</summary>
		public IList<string> Triggers { get { return triggers; } }

		/// <summary>An enabled animator plays the trigger's clip; the clip's event at its end is a message
		/// to the scripts on this object, as an animation event is.</summary>
		public void SetTrigger(string name)
		{
			triggers.Add(name);
			RuntimeAnimatorController.Clip clip;
			if (!enabled || runtimeAnimatorController == null || !runtimeAnimatorController.clips.TryGetValue(name, out clip))
				return;
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
				if (Engine.FindMethod(b.GetType(), clip.endEvent) != null)
					Engine.Invoke(b, clip.endEvent, clip.duration);
		}
	}

	/// <summary>The states an Animator plays, defined by the host: a trigger's clip lasts its duration and
	/// raises one event at its end.</summary>
	public class RuntimeAnimatorController : Object
	{
		internal struct Clip { public float duration; public string endEvent; }
		internal readonly Dictionary<string, Clip> clips = new Dictionary<string, Clip>();

		public RuntimeAnimatorController Define(string trigger, float duration, string endEvent)
		{
			clips[trigger] = new Clip { duration = duration, endEvent = endEvent };
			return this;
		}
	}

	public class ParticleSystem : Component
	{
		public bool loop;
		public float duration = 1f;
		public float startLifetime = 5f;
		float playStarted = -1;

		public bool isPlaying { get { return playStarted >= 0 && (loop || Time.time - playStarted < duration); } }

		public void Play() { playStarted = Time.time; }
	}

	public class AudioReverbFilter : Behaviour { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		float playStarted = -1;
		readonly List<AudioClip> played = new List<AudioClip>();

		/// <summary>The clips played so far, in order: what a test reads.</summary>
		public IList<AudioClip> Played { get { return played; } }

		public bool isPlaying
		{
			get { return playStarted >= 0 && clip != null && (loop || Time.time - playStarted < clip.length); }
		}

		public void Play()
		{
			playStarted = Time.time;
			played.Add(clip);
		}

		public void Stop() { playStarted = -1; }

		public void PlayOneShot(AudioClip clip) { played.Add(clip); }

		public void PlayOneShot(AudioClip clip, float volumeScale) { played.Add(clip); }
	}
}
