// Part of the stand-in for the Unity engine: textures, sprites and the other drawing types, holding values only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGBA4444 = 13
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Vector2 size { get { return new Vector2(width, height); } }

		public bool Contains(Vector2 point)
		{
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		private Color32[] _pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			_pixels = new Color32[width * height];
		}

		/// <summary>
		/// The format and the mipmap flag are ignored, and the pixels are always held as Color32.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
			: this(width, height)
		{
		}

		// A blank texture of an image's size (read from a PNG header, else 2x2): nothing is drawn.
		internal static Texture2D Blank(byte[] image)
		{
			bool png = image.Length >= 24 && image[1] == 'P' && image[2] == 'N' && image[3] == 'G';
			return png ? new Texture2D(BigEndian(image, 16), BigEndian(image, 20)) : new Texture2D(2, 2);
		}

		private static int BigEndian(byte[] b, int i)
		{
			return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
		}

		public Color32[] GetPixels32()
		{
			return (Color32[])_pixels.Clone();
		}

		public void SetPixels32(Color32[] colors)
		{
			_pixels = (Color32[])colors.Clone();
		}

		/// <summary>
		/// The body is empty here, since this stub only keeps the pixels in the array. Unity
		/// uploads them to the graphics card.
		/// </summary>
		public void Apply()
		{
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public Vector4 border { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture.name };
		}
	}

	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> Shaders = new Dictionary<string, Shader>();

		/// <summary>
		/// Unity returns null for a shader it cannot find, but here any name gives a shader, made
		/// once and reused for that name.
		/// </summary>
		public static Shader Find(string name)
		{
			if (!Shaders.TryGetValue(name, out Shader shader))
			{
				shader = new Shader { name = name };
				Shaders[name] = shader;
			}
			return shader;
		}

		public static void WarmupAllShaders()
		{
		}
	}

	public class Material : Object
	{
		private Dictionary<string, object> _properties = new Dictionary<string, object>();

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Shader shader { get; set; }
		public void SetColor(string name, Color value) { _properties[name] = value; }
		public Color color { get { object value; return _properties.TryGetValue("_Color", out value) ? (Color)value : Color.white; } set { SetColor("_Color", value); } }
		public void SetFloat(string name, float value) { _properties[name] = value; }

		internal Material Copy()
		{
			Material copy = (Material)MemberwiseClone();
			copy._properties = new Dictionary<string, object>(_properties);
			return copy;
		}
	}

	public class Font : Object
	{
		public Material material { get; set; }
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get { return (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled && ((Camera)c).tag == "MainCamera"); }
		}

		public int cullingMask { get; set; } = -1;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;

		private float Aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }
		private float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float x = local.x / (local.z * TanHalf * Aspect);
			float y = local.y / (local.z * TanHalf);
			return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, local.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float x = (2f * position.x / Screen.width - 1f) * TanHalf * Aspect;
			float y = (2f * position.y / Screen.height - 1f) * TanHalf;
			Vector3 direction = transform.rotation * new Vector3(x, y, 1f);
			return new Ray(transform.position + direction * nearClipPlane, direction);
		}
	}

	public class Renderer : Component
	{
		private bool _instanced;

		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }
		public int sortingOrder { get; set; }

		// As in Unity, reading material gives this renderer its own copy of the shared one.
		public Material material
		{
			get
			{
				if (!_instanced && sharedMaterial != null)
				{
					sharedMaterial = sharedMaterial.Copy();
					_instanced = true;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				_instanced = true;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform rootBone { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public Font font { get; set; }
	}

	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	public struct LayerMask
	{
		private static readonly List<string> Layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public int value { get; set; }

		// Built-in layers keep Unity's numbers; the project's own layers get 8 and up, one a name, in first-use order.
		public static int NameToLayer(string layerName)
		{
			// Unity returns -1 for a name not set up in the project's layers, while here any new
			// non-empty name gets the next free number.
			int index = Layers.IndexOf(layerName);
			if (index < 0 && !string.IsNullOrEmpty(layerName) && Layers.Count < 32)
			{
				Layers.Add(layerName);
				index = Layers.Count - 1;
			}
			return index;
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}
}
