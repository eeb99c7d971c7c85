// Stand-in for UnityEngine's Resources and TextAsset (no engine here): json prefabs and text files from EngineHost.ResourcesPath, blank placeholders for anything else.
//
// A file's extension gives its asset type: NAME.json is a prefab (a TextAsset when a TextAsset is asked for),
// .txt/.bytes/.csv/.xml a TextAsset; an empty marker file gives a blank asset: .png/.jpg/.tga/.psd a Texture2D,
// .mat a Material, .wav/.ogg/.mp3 an AudioClip, .mixer an AudioMixer, .ttf/.otf a Font. A name with no file of
// the asked type is a blank placeholder: for a GameObject a GameObject of that name carrying the game's
// MonoBehaviour of the same name when there is one (with blank parts for its unset references), for an asset a
// blank instance of the asked type. Resources.Load(path) without a type asks for the type the calling code casts
// the result to ((Material)Resources.Load(..) or Resources.Load(..) as Texture), read from the caller's IL right
// after the call; without a cast it gives the asset of the file at that path, else a GameObject.
//
// The json prefab shape (comments and trailing commas allowed):
// {
//   "name": "Root",                   (default: the file name)
//   "tag": "Untagged", "layer": 0,    (layer: a number or a layer name)
//   "active": true,
//   "position": [x, y, z], "rotation": [x, y, z] (euler degrees), "scale": [x, y, z],   (local values)
//   "components": [ { "type": "TypeName", "fields": { "Field": value, ... } }, ... ],
//   "children": [ { same shape }, ... ]
// }
// "type" is a component class name (or full name); "fields" name instance fields or settable properties
// (e.g. "enabled"). Values: numbers, strings, bools, enums by name or number, arrays and lists as json arrays,
// [x, y] / [x, y, z] / [x, y, z, w] for vectors, [x, y, z] euler or [x, y, z, w] for a quaternion,
// [r, g, b] / [r, g, b, a] for colours, [x, y, width, height] for a rect, a json object for a [Serializable]
// class; for a reference to a UnityEngine.Object: a path inside the same prefab ("" the root, "child/grandchild",
// "child/grandchild:TypeName" for a given component; a Transform or component field takes that object's
// transform or component of the field's type), {"asset": "TypeName"} for a blank asset, {"resource": "path"}
// for what Resources.Load(path) gives for the field's type, null for none (the inspector's None). Fields left unset
// get blank parts (EngineHost.FillBlankReferences).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_Bytes;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			m_Bytes = Encoding.UTF8.GetBytes(text);
		}

		internal TextAsset(byte[] bytes)
		{
			m_Bytes = bytes;
		}

		public string text
		{
			get { return new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true).ReadToEnd(); }
		}
	}

	public class Resources
	{
		static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static Dictionary<string, Type> types = new Dictionary<string, Type>();

		internal static void Reset()
		{
			cache.Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Object Load(string path)
		{
			string file = FindFile(path, typeof(Object));
			return Load(path, AskedType() ?? (file != null ? FileType(file) : typeof(GameObject)));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance;
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = (GameObject)Load(path, typeof(GameObject));
				return go != null ? go.GetComponent(type) : null;
			}
			string file = FindFile(path, type);
			string key = (file ?? path) + "|" + type.FullName;
			Object asset;
			if (cache.TryGetValue(key, out asset) && asset)
			{
				return asset;
			}
			asset = file != null ? LoadFile(file, type) : Placeholder(path, type);
			cache[key] = asset;
			return asset;
		}

		public static Object[] LoadAll(string path)
		{
			return LoadAll(path, typeof(Object));
		}

		// every file under the folder (or the file itself) whose asset is of the type, ordered by path
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string full = Path.Combine(EngineHost.ResourcesPath, path);
			List<string> files = new List<string>();
			if (Directory.Exists(full))
			{
				files.AddRange(Directory.GetFiles(full, "*", SearchOption.AllDirectories));
			}
			else if (path != "")
			{
				string one = FindFile(path, systemTypeInstance);
				if (one != null)
				{
					files.Add(one);
				}
			}
			files.Sort(StringComparer.Ordinal);
			List<Object> found = new List<Object>();
			foreach (string file in files)
			{
				Type type = FileType(file);
				if (type == null || !systemTypeInstance.IsAssignableFrom(type))
				{
					continue;
				}
				string rel = Path.GetRelativePath(EngineHost.ResourcesPath, file).Replace('\\', '/');
				Object asset = Load(rel.Substring(0, rel.Length - Path.GetExtension(rel).Length), type);
				if (asset)
				{
					found.Add(asset);
				}
			}
			Object[] result = (Object[])Array.CreateInstance(systemTypeInstance, found.Count);
			found.CopyTo(result);
			return result;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}

		// the asset type of a file by its extension (null: not an asset)
		static Type FileType(string file)
		{
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".json":
					return typeof(GameObject);
				case ".txt":
				case ".bytes":
				case ".csv":
				case ".xml":
					return typeof(TextAsset);
				case ".png":
				case ".jpg":
				case ".tga":
				case ".psd":
					return typeof(Object).Assembly.GetType("UnityEngine.Texture2D");
				case ".mat":
					return typeof(Object).Assembly.GetType("UnityEngine.Material");
				case ".wav":
				case ".ogg":
				case ".mp3":
					return typeof(Object).Assembly.GetType("UnityEngine.AudioClip");
				case ".mixer":
					return typeof(Object).Assembly.GetType("UnityEngine.Audio.AudioMixer");
				case ".ttf":
				case ".otf":
					return typeof(Font);
			}
			return null;
		}

		// the file of that path (any extension) that gives the type, if there is one
		static string FindFile(string path, Type type)
		{
			string full = Path.Combine(EngineHost.ResourcesPath, path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			string name = Path.GetFileName(full);
			string[] files = Directory.GetFiles(dir, name + ".*");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				Type t = FileType(file);
				if (Path.GetFileNameWithoutExtension(file) == name && t != null && (type.IsAssignableFrom(t) || type == typeof(TextAsset) && t == typeof(GameObject)))
				{
					return file;
				}
			}
			return null;
		}

		static Object LoadFile(string file, Type type)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			Type fileType = FileType(file);
			if (fileType == typeof(GameObject) && type != typeof(TextAsset))
			{
				try
				{
					return Prefab(File.ReadAllText(file), name);
				}
				catch (Exception e)
				{
					Debug.LogError("Prefab " + file + ": " + e.Message);
					return null;
				}
			}
			if (fileType == typeof(GameObject) || fileType == typeof(TextAsset))
			{
				TextAsset text = new TextAsset(File.ReadAllBytes(file));
				text.name = name;
				return text;
			}
			return Blank(fileType, name);
		}

		static Object Placeholder(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type != typeof(GameObject))
			{
				return Blank(type, name);
			}
			EngineHost.buildingAsset++;
			try
			{
				GameObject go = new GameObject(name);
				Type script = FindType(name, true);
				if (script != null)
				{
					EngineHost.FillBlankReferences(go.AddComponent(script));
				}
				return go;
			}
			finally
			{
				EngineHost.buildingAsset--;
			}
		}

		static Object Blank(Type type, string name)
		{
			if (type == null || type.IsAbstract)
			{
				return null;
			}
			Object asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}

		// a UnityEngine.Object type (a MonoBehaviour of the game for a placeholder) by full name or name, from the
		// loaded assemblies; a name match in the game's code wins over the stand-ins
		internal static Type FindType(string name, bool gameScriptOnly)
		{
			string key = name + "|" + gameScriptOnly;
			Type found;
			if (types.TryGetValue(key, out found))
			{
				return found;
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				string assembly = a.GetName().Name;
				if (a.IsDynamic || gameScriptOnly && a == typeof(Object).Assembly || assembly.StartsWith("System") || assembly.StartsWith("Microsoft") || assembly == "netstandard" || assembly == "mscorlib")
				{
					continue;
				}
				Type[] all;
				try
				{
					all = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					all = Array.FindAll(e.Types, t => t != null);
				}
				foreach (Type t in all)
				{
					if (!typeof(Object).IsAssignableFrom(t) || gameScriptOnly && !typeof(MonoBehaviour).IsAssignableFrom(t))
					{
						continue;
					}
					if (t.FullName == name)
					{
						found = t;
						break;
					}
					if (t.Name == name && (found == null || found.Assembly == typeof(Object).Assembly))
					{
						found = t;
					}
				}
				if (found != null && found.FullName == name)
				{
					break;
				}
			}
			if (found != null)
			{
				types[key] = found;
			}
			return found;
		}

		// The type the calling code casts the result of Resources.Load(path) to: the castclass or isinst right after
		// the call in the caller's IL (null when there is none).
		[MethodImpl(MethodImplOptions.NoInlining)]
		static Type AskedType()
		{
			StackFrame frame = new StackFrame(2);
			MethodBase caller = frame.GetMethod();
			MethodBody body = caller != null ? caller.GetMethodBody() : null;
			if (body == null)
			{
				return null;
			}
			byte[] il = body.GetILAsByteArray();
			int from = frame.GetILOffset();
			Type[] typeArgs = caller.DeclaringType != null && caller.DeclaringType.IsGenericType ? caller.DeclaringType.GetGenericArguments() : null;
			Type[] methodArgs = caller.IsGenericMethod ? caller.GetGenericArguments() : null;
			int i = 0;
			while (i < il.Length)
			{
				int start = i;
				OpCode op = il[i] == 0xfe ? TwoByte[il[i + 1]] : OneByte[il[i]];
				i += op.Size;
				int operand = OperandSize(op, il, i);
				if (op == OpCodes.Call && start >= from)
				{
					MethodBase callee = null;
					try
					{
						callee = caller.Module.ResolveMethod(BitConverter.ToInt32(il, i), typeArgs, methodArgs);
					}
					catch (ArgumentException)
					{
					}
					if (callee != null && callee.DeclaringType == typeof(Resources) && callee.Name == "Load")
					{
						int next = i + operand;
						if (next + 5 <= il.Length && (il[next] == OpCodes.Castclass.Value || il[next] == OpCodes.Isinst.Value))
						{
							return caller.Module.ResolveType(BitConverter.ToInt32(il, next + 1), typeArgs, methodArgs);
						}
						return null;
					}
				}
				i += operand;
			}
			return null;
		}

		static OpCode[] OneByte = new OpCode[256];
		static OpCode[] TwoByte = new OpCode[256];

		static Resources()
		{
			foreach (FieldInfo f in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				OpCode op = (OpCode)f.GetValue(null);
				if (op.Size == 1)
				{
					OneByte[op.Value & 0xff] = op;
				}
				else
				{
					TwoByte[op.Value & 0xff] = op;
				}
			}
		}

		static int OperandSize(OpCode op, byte[] il, int at)
		{
			switch (op.OperandType)
			{
				case OperandType.InlineNone:
					return 0;
				case OperandType.ShortInlineBrTarget:
				case OperandType.ShortInlineI:
				case OperandType.ShortInlineVar:
					return 1;
				case OperandType.InlineVar:
					return 2;
				case OperandType.InlineI8:
				case OperandType.InlineR:
					return 8;
				case OperandType.InlineSwitch:
					return 4 + 4 * BitConverter.ToInt32(il, at);
			}
			return 4;
		}

		static JsonDocumentOptions jsonOptions = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

		// builds a prefab (an asset hierarchy, outside the scenes) from its json
		static GameObject Prefab(string json, string name)
		{
			EngineHost.buildingAsset++;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json, jsonOptions))
				{
					List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
					GameObject root = Node(doc.RootElement, null, name, fields);
					foreach (KeyValuePair<Component, JsonElement> e in fields)
					{
						foreach (JsonProperty p in e.Value.EnumerateObject())
						{
							SetMember(e.Key, p.Name, p.Value, root);
						}
					}
					foreach (KeyValuePair<Component, JsonElement> e in fields)
					{
						List<string> none = new List<string>();
						foreach (JsonProperty p in e.Value.EnumerateObject())
						{
							if (p.Value.ValueKind == JsonValueKind.Null)
							{
								none.Add(p.Name);
							}
						}
						EngineHost.FillBlankReferences(e.Key, none);
					}
					return root;
				}
			}
			finally
			{
				EngineHost.buildingAsset--;
			}
		}

		static GameObject Node(JsonElement e, Transform parent, string defaultName, List<KeyValuePair<Component, JsonElement>> fields)
		{
			JsonElement v;
			GameObject go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : defaultName);
			if (e.TryGetProperty("tag", out v))
			{
				go.tag = v.GetString();
			}
			if (e.TryGetProperty("layer", out v))
			{
				go.layer = v.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(v.GetString()) : v.GetInt32();
			}
			if (e.TryGetProperty("active", out v))
			{
				go.m_ActiveSelf = v.GetBoolean();
			}
			Transform t = go.transform;
			if (e.TryGetProperty("position", out v))
			{
				t.m_LocalPosition = (Vector3)Value(v, typeof(Vector3), null);
			}
			if (e.TryGetProperty("rotation", out v))
			{
				t.m_LocalRotation = (Quaternion)Value(v, typeof(Quaternion), null);
			}
			if (e.TryGetProperty("scale", out v))
			{
				t.m_LocalScale = (Vector3)Value(v, typeof(Vector3), null);
			}
			if ((object)parent != null)
			{
				t.m_Parent = parent;
				parent.children.Add(t);
			}
			List<Component> listed = new List<Component>();
			if (e.TryGetProperty("components", out v))
			{
				foreach (JsonElement c in v.EnumerateArray())
				{
					string typeName = c.GetProperty("type").GetString();
					Type type = FindType(typeName, false);
					if (type == null || !typeof(Component).IsAssignableFrom(type))
					{
						Debug.LogWarning("Prefab " + defaultName + ": no component type " + typeName);
						continue;
					}
					// one that RequireComponent already added is reused
					Component component = go.components.Find(x => x.GetType() == type && !listed.Contains(x)) ?? go.AddComponent(type);
					listed.Add(component);
					JsonElement f;
					if (c.TryGetProperty("fields", out f))
					{
						fields.Add(new KeyValuePair<Component, JsonElement>(component, f));
					}
				}
			}
			if (e.TryGetProperty("children", out v))
			{
				foreach (JsonElement child in v.EnumerateArray())
				{
					Node(child, t, "GameObject", fields);
				}
			}
			return go;
		}

		static void SetMember(object target, string name, JsonElement value, GameObject root)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null)
				{
					f.SetValue(target, Value(value, f.FieldType, root));
					return;
				}
				PropertyInfo p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite)
				{
					p.SetValue(target, Value(value, p.PropertyType, root));
					return;
				}
			}
			Debug.LogWarning("Prefab " + ((object)root != null ? root.name : "") + ": " + target.GetType().Name + " has no field " + name);
		}

		static string[][] memberNames = new string[][]
		{
			new string[] { "x", "y", "z", "w" },
			new string[] { "r", "g", "b", "a" },
			new string[] { "x", "y", "width", "height" }
		};

		static object Value(JsonElement v, Type t, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Null)
			{
				return null;
			}
			if (t == typeof(string))
			{
				return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			}
			if (t == typeof(bool))
			{
				return v.GetBoolean();
			}
			if (t.IsEnum)
			{
				return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
			}
			if (t.IsPrimitive)
			{
				return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				return Reference(v, t, root);
			}
			if (t.IsArray)
			{
				Array a = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray())
				{
					a.SetValue(Value(e, t.GetElementType(), root), i++);
				}
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement e in v.EnumerateArray())
				{
					list.Add(Value(e, t.GetGenericArguments()[0], root));
				}
				return list;
			}
			if (t == typeof(Quaternion) && v.ValueKind == JsonValueKind.Array && v.GetArrayLength() == 3)
			{
				return Quaternion.Euler(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle());
			}
			if (t == typeof(Color) && v.ValueKind == JsonValueKind.Array && v.GetArrayLength() == 3)
			{
				return new Color(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle());
			}
			object o = Object.NewInstance(t);
			if (v.ValueKind == JsonValueKind.Array)
			{
				foreach (string[] names in memberNames)
				{
					if (t.GetField(names[0]) == null && t.GetProperty(names[0]) == null)
					{
						continue;
					}
					int i = 0;
					foreach (JsonElement e in v.EnumerateArray())
					{
						SetMember(o, names[i++], e, root);
					}
					return o;
				}
			}
			else if (v.ValueKind == JsonValueKind.Number)
			{
				MethodInfo implicitInt = t.GetMethod("op_Implicit", new Type[] { typeof(int) });
				if (implicitInt != null)
				{
					return implicitInt.Invoke(null, new object[] { v.GetInt32() });
				}
			}
			else if (v.ValueKind == JsonValueKind.Object)
			{
				foreach (JsonProperty p in v.EnumerateObject())
				{
					SetMember(o, p.Name, p.Value, root);
				}
				return o;
			}
			throw new FormatException("cannot read " + v.GetRawText() + " as " + t.Name);
		}

		static Object Reference(JsonElement v, Type t, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Object)
			{
				JsonElement e;
				if (v.TryGetProperty("asset", out e))
				{
					return Blank(FindType(e.GetString(), false), "");
				}
				if (v.TryGetProperty("resource", out e))
				{
					return Load(e.GetString(), t);
				}
			}
			string path = v.GetString();
			string typeName = null;
			int colon = path.IndexOf(':');
			if (colon >= 0)
			{
				typeName = path.Substring(colon + 1);
				path = path.Substring(0, colon);
			}
			Transform found = path == "" ? root.transform : root.transform.Find(path);
			if ((object)found == null)
			{
				Debug.LogWarning("Prefab " + root.name + ": no object " + path);
				return null;
			}
			if (typeName != null)
			{
				return found.gameObject.GetComponent(FindType(typeName, false));
			}
			if (t == typeof(GameObject) || t == typeof(Object))
			{
				return found.gameObject;
			}
			return found.gameObject.GetComponent(t);
		}
	}
}
