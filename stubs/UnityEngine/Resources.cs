// Part of the stand-in for the Unity engine: Resources over a folder the host sets, and the assets it yields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] _bytes;

		public TextAsset(string text)
			: this(Encoding.UTF8.GetBytes(text))
		{
		}

		internal TextAsset(byte[] bytes)
		{
			_bytes = bytes;
		}

		public byte[] bytes { get { return _bytes; } }

		public string text
		{
			get
			{
				int start = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(_bytes, start, _bytes.Length - start);
			}
		}
	}

	public static class Resources
	{
		private static readonly string[] TextExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv", ".html", ".htm", ".yaml" };
		internal static string _root;
		internal static readonly Dictionary<string, Object> _registered = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

		internal static void Reset(string root)
		{
			_root = root;
			foreach (Object asset in _registered.Values)
			{
				if (!(asset is GameObject) && !ReferenceEquals(asset, null))
				{
					asset._destroyed = true;
				}
			}
			_registered.Clear();
			_loaded.Clear();
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type type)
		{
			if (_registered.TryGetValue(path, out Object asset) && asset && type.IsInstanceOfType(asset))
			{
				return asset;
			}
			string file = FindFile(path, type);
			if (file == null)
			{
				asset = EngineHost.ResourceResolver != null ? EngineHost.ResourceResolver(path) : null;
				if (asset != null)
				{
					EngineHost.RegisterResource(path, asset);
				}
				return type.IsInstanceOfType(asset) ? asset : null;
			}
			string key = file + "|" + type.FullName;
			if (_loaded.TryGetValue(key, out asset) && asset)
			{
				return asset;
			}
			asset = FromFile(file, type);
			if (asset != null)
			{
				_loaded[key] = asset;
			}
			return asset;
		}

		public static Object[] LoadAll(string path)
		{
			List<Object> found = new List<Object>();
			string dir = _root == null ? null : Path.Combine(_root, path);
			if (dir != null && Directory.Exists(dir))
			{
				foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
				{
					if (FromFileType(file) != null)
					{
						string relative = Path.GetRelativePath(_root, file).Replace('\\', '/');
						found.Add(Load(relative.Substring(0, relative.Length - Path.GetExtension(file).Length)));
					}
				}
			}
			found.AddRange(_registered.Where(p => p.Key.StartsWith(path.TrimEnd('/') + "/") && p.Value).Select(p => p.Value));
			return found.Where(o => o != null).Distinct().ToArray();
		}

		/// <summary>
		/// Nothing is unloaded in this stub. Unity frees the assets that nothing references any
		/// longer.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		private static string FindFile(string path, Type type)
		{
			if (_root == null)
			{
				return null;
			}
			string full = Path.Combine(_root, path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			string stem = Path.GetFileName(full);
			foreach (string file in Directory.GetFiles(dir, stem + ".*"))
			{
				Type fileType = FromFileType(file);
				if (Path.GetFileNameWithoutExtension(file) == stem && fileType != null && (type.IsAssignableFrom(fileType) || type == typeof(Sprite) && fileType == typeof(Texture2D)))
				{
					return file;
				}
			}
			return null;
		}

		private static Type FromFileType(string file)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (Array.IndexOf(TextExtensions, ext) >= 0)
			{
				return typeof(TextAsset);
			}
			return IsImage(file) ? typeof(Texture2D) : null;
		}

		private static bool IsImage(string file)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			return ext == ".png" || ext == ".jpg" || ext == ".jpeg" || ext == ".tga" || ext == ".psd";
		}

		private static Texture2D BlankTexture(string file)
		{
			// Only the first 24 bytes of the image go to Texture2D.Blank. Unity loads the whole
			// imported image, pixels included.
			byte[] head = new byte[24];
			using (FileStream stream = File.OpenRead(file))
			{
				stream.Read(head, 0, head.Length);
			}
			return Texture2D.Blank(head);
		}

		private static Object FromFile(string file, Type type)
		{
			Object asset;
			if (FromFileType(file) == typeof(TextAsset))
			{
				asset = new TextAsset(File.ReadAllBytes(file));
			}
			else if (type == typeof(Sprite))
			{
				Texture2D texture = BlankTexture(file);
				texture.name = Path.GetFileNameWithoutExtension(file);
				asset = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}
			else
			{
				asset = BlankTexture(file);
			}
			asset.name = Path.GetFileNameWithoutExtension(file);
			return asset;
		}
	}
}
