// Stand-in for Unity's asset types (TextAsset, Texture, Texture2D, Sprite, AudioClip, Material, Shader, Motion,
// AnimationClip): plain data. Text assets hold real bytes; the art ones are blank (a size, a name, what was set on them).
using System;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] data) { this.data = data; }
		public byte[] bytes { get { return (byte[])data.Clone(); } }
		public string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}
	}

	public class Texture : Object
	{
		public int width { get; set; } = 64;
		public int height { get; set; } = 64;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		// Image bytes -> texture of the image's size (PNG header read; other formats give a 64x64 blank).
		internal static Texture2D FromBytes(byte[] data)
		{
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
				return new Texture2D(BigEndian(data, 16), BigEndian(data, 20));
			return new Texture2D(64, 64);
		}
		static int BigEndian(byte[] d, int i) { return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]; }

		// Takes the size of PNG or JPEG bytes (a JPEG as FromBytes reads it); other bytes leave the texture as it was.
		public bool LoadImage(byte[] data)
		{
			bool png = data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P';
			bool jpeg = data != null && data.Length >= 2 && data[0] == 0xFF && data[1] == 0xD8;
			if (!png && !jpeg) return false;
			Texture2D image = FromBytes(data);
			width = image.width;
			height = image.height;
			return true;
		}
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		public Texture2D texture { get; private set; }
		internal Sprite() { rect = new Rect(0f, 0f, 64f, 64f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
		}
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class Shader : Object
	{
		// Shaders are not drawn: Find gives a shader object of that name.
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Material(Shader shader) { this.shader = shader; }
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public int renderQueue { get; set; }
		public void SetTextureOffset(string name, Vector2 value) { }
	}

	public class Motion : Object { }

	public class AnimationClip : Motion
	{
		public float length { get; internal set; }
	}
}
