// Stand-in for the Unity engine (UnityEngine): assets, Resources.Load and PlayerPrefs. There is no art:
// a sprite, texture, clip or material is a blank placeholder named by its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class Sprite : Object { }

	public class AudioClip : Object
	{
		/// <summary>A placeholder clip lasts one second.</summary>
		public float length = 1f;
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always makes a new shader of that name, where Unity returns null for a shader it cannot
		/// find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetFloat(string name, float value) { floats[name] = value; }

		public float GetFloat(string name)
		{
			float v;
			floats.TryGetValue(name, out v);
			return v;
		}
	}

	public class TextAsset : Object
	{
		readonly string content;

		public TextAsset(string text) { content = text; }

		public string text { get { return content; } }
	}

	public class ScriptableObject : Object { }

	public static class Resources
	{
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		/// <summary>A registered prefab, else a text asset from Assets/Resources, else null.</summary>
		public static Object Load(string path)
		{
			GameObject prefab;
			if (prefabs.TryGetValue(path, out prefab))
				return prefab;
			// Only a .txt file under Resources becomes a text asset here, while Unity also loads
			// other text extensions and every other asset type.
			string file = Path.Combine(Application.dataPath ?? "", "Resources", path + ".txt");
			if (File.Exists(file))
				return new TextAsset(File.ReadAllText(file, Encoding.UTF8)) { name = Path.GetFileName(path) };
			return null;
		}

		public static Object Load(string path, Type type)
		{
			if (type == typeof(GameObject) || type == typeof(TextAsset) || type == typeof(Object))
			{
				Object o = Load(path);
				return o != null && type.IsInstanceOfType(o) ? o : null;
			}
			if (path == null)
				return null;
			string key = type.FullName + ":" + path;
			Object asset;
			// Any other type yields a blank placeholder, cached per type and path, so a non-null
			// path gives an asset even where Unity would give null for a missing one.
			if (!placeholders.TryGetValue(key, out asset) || asset == null)
			{
				asset = (Object)Activator.CreateInstance(type);
				asset.name = Path.GetFileName(path);
				placeholders[key] = asset;
			}
			return asset;
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static void UnloadUnusedAssets() { }

		internal static void Reset() { placeholders.Clear(); }
	}

	/// <summary>Kept in a file under persistentDataPath, written at each change, so saves outlive a run.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					values = new Dictionary<string, string>();
					loadedFrom = FilePath;
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0)
								values[Decode(line.Substring(0, tab))] = Decode(line.Substring(tab + 1));
						}
					}
				}
				return values;
			}
		}

		static string Encode(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s)); }

		static string Decode(string s) { return Encoding.UTF8.GetString(Convert.FromBase64String(s)); }

		public static void Save()
		{
			if (values == null)
				return;
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, values.Select(p => Encode(p.Key) + "\t" + Encode(p.Value)).ToArray());
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value.ToString();
			Save();
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			Save();
		}

		internal static void Reset() { values = null; }
	}
}
