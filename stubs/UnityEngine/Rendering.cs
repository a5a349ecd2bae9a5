// Part of the stand-in for the Unity engine: textures, sprites and the other drawing types, holding values only.
using System;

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

		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
		public Vector2 size { get { return new Vector2(width, height); } }
		public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public bool Contains(Vector3 point)
		{
			return Contains((Vector2)point);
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

		public void Apply()
		{
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture.name };
		}
	}
}
