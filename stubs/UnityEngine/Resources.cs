// Stand-in for the Unity engine's Resources: each prefab is a JSON file under Resources/ beside the program, one
// object of component type names to their field values (enums by name, a Sprite by name, Color and Vector as objects).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using LitJson;

namespace UnityEngine
{
	public static class Resources
	{
		static string Folder(string path)
		{
			return Path.Combine(AppContext.BaseDirectory, "Resources", path);
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// <summary>
		/// A missing path gives null. The prefab is in no scene and gets no Awake.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			string file = Folder(path) + ".json";
			if(!File.Exists(file))
			{
				return null;
			}
			GameObject prefab = new GameObject(Path.GetFileName(path), false);
			JsonData data = JsonMapper.ToObject(File.ReadAllText(file));
			foreach(string typeName in data.Keys)
			{
				Fill(prefab.AddComponent(typeof(Object).Assembly.GetType(typeName, true)), data[typeName]);
			}
			return prefab;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string[] files = Directory.GetFiles(Folder(path), "*.json");
			Array.Sort(files, StringComparer.Ordinal);
			T[] loaded = new T[files.Length];
			for(int i = 0; i < files.Length; i++)
			{
				loaded[i] = Load<T>(path + "/" + Path.GetFileNameWithoutExtension(files[i]));
			}
			return loaded;
		}

		static void Fill(object target, JsonData data)
		{
			foreach(string key in data.Keys)
			{
				FieldInfo f = target.GetType().GetField(key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				f.SetValue(target, Value(f.FieldType, data[key]));
			}
		}

		static object Value(Type type, JsonData data)
		{
			if(type.IsPrimitive)
			{
				return data.IsBoolean ? (bool)data : Convert.ChangeType(double.Parse(data.ToJson(), CultureInfo.InvariantCulture), type);
			}
			if(type == typeof(string))
			{
				return (string)data;
			}
			if(type.IsEnum)
			{
				return Enum.Parse(type, (string)data);
			}
			if(type == typeof(Sprite))
			{
				return new Sprite((string)data);
			}
			if(type.IsArray || typeof(IList).IsAssignableFrom(type))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList list = type.IsArray ? Array.CreateInstance(element, data.Count) : (IList)Activator.CreateInstance(type);
				for(int i = 0; i < data.Count; i++)
				{
					if(type.IsArray)
					{
						list[i] = Value(element, data[i]);
					}
					else
					{
						list.Add(Value(element, data[i]));
					}
				}
				return list;
			}
			object value = Activator.CreateInstance(type);
			Fill(value, data);
			return value;
		}
	}
}
