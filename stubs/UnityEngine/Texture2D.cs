// Stand-in for Unity's engine API: Texture2D, an image whose pixels are kept in memory (never drawn).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		[SerializeField] TextureFormat m_Format = TextureFormat.RGBA32;
		// Rows from the bottom up, as Unity's; made on first use, all clear.
		Color[] m_Pixels;

		// For Resources and data files: an empty placeholder.
		Texture2D()
		{
		}

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			SetSize(width, height);
			m_Format = format;
		}

		public TextureFormat format
		{
			get { return m_Format; }
		}

		Color[] Pixels
		{
			get
			{
				if (m_Pixels == null || m_Pixels.Length != width * height)
					m_Pixels = new Color[width * height];
				return m_Pixels;
			}
		}

		// Coordinates outside the texture repeat or clamp as its wrap mode says.
		int IndexOf(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Repeat)
			{
				x = (x % width + width) % width;
				y = (y % height + height) % height;
			}
			else
			{
				x = Mathf.Clamp(x, 0, width - 1);
				y = Mathf.Clamp(y, 0, height - 1);
			}
			return y * width + x;
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (width > 0 && height > 0)
				Pixels[IndexOf(x, y)] = color;
		}

		public Color GetPixel(int x, int y)
		{
			return width > 0 && height > 0 ? Pixels[IndexOf(x, y)] : default(Color);
		}

		// Would upload the pixels to the graphics card; there is none.
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
		{
		}

		// Copies from the screen, which shows nothing here: the area reads as black.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			int w = Mathf.Min((int)source.width, width - destX);
			int h = Mathf.Min((int)source.height, height - destY);
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
					SetPixel(destX + x, destY + y, Color.black);
		}

		// Packs the textures into this one, shelf by shelf, as large as needed up to the maximum
		// (scaling them down when they would not fit); answers each one's place in UV space.
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize = 2048, bool makeNoLongerReadable = false)
		{
			var order = new List<int>();
			for (int i = 0; i < textures.Length; i++)
				order.Add(i);
			order.Sort((a, b) => textures[b].height.CompareTo(textures[a].height));

			var places = new Place[textures.Length];
			int size = 1;
			float scale = 1f;
			while (!Pack(textures, order, padding, size, scale, places))
			{
				if (size < maximumAtlasSize)
					size *= 2;
				else
					scale *= 0.5f;
			}

			SetSize(size, size);
			m_Pixels = null;
			var rects = new Rect[textures.Length];
			for (int i = 0; i < textures.Length; i++)
			{
				Place place = places[i];
				Texture2D texture = textures[i];
				for (int y = 0; y < place.height; y++)
					for (int x = 0; x < place.width; x++)
						SetPixel(place.x + x, place.y + y, texture.GetPixel(x * texture.width / place.width, y * texture.height / place.height));
				rects[i] = new Rect((float)place.x / size, (float)place.y / size, (float)place.width / size, (float)place.height / size);
			}
			return rects;
		}

		struct Place
		{
			public int x, y, width, height;
		}

		static bool Pack(Texture2D[] textures, List<int> order, int padding, int size, float scale, Place[] places)
		{
			int x = 0, y = 0, shelf = 0;
			foreach (int i in order)
			{
				int w = Math.Max(textures[i].width > 0 ? 1 : 0, (int)(textures[i].width * scale));
				int h = Math.Max(textures[i].height > 0 ? 1 : 0, (int)(textures[i].height * scale));
				if (w > size)
					return false;
				if (x + w > size)
				{
					x = 0;
					y += shelf + padding;
					shelf = 0;
				}
				if (y + h > size)
					return false;
				places[i] = new Place { x = x, y = y, width = w, height = h };
				x += w + padding;
				shelf = Math.Max(shelf, h);
			}
			return true;
		}

		// A PNG file of the pixels: RGB for formats without alpha, else RGBA.
		public byte[] EncodeToPNG()
		{
			bool alpha = m_Format != TextureFormat.RGB24;
			int channels = alpha ? 4 : 3;
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color32 c = GetPixel(x, y);
					raw.WriteByte(c.r);
					raw.WriteByte(c.g);
					raw.WriteByte(c.b);
					if (alpha)
						raw.WriteByte(c.a);
				}
			}
			byte[] data = raw.ToArray();

			var zlib = new MemoryStream();
			zlib.WriteByte(0x78);
			zlib.WriteByte(0x9C);
			using (var deflate = new DeflateStream(zlib, CompressionMode.Compress, true))
				deflate.Write(data, 0, data.Length);
			WriteBigEndian(zlib, Adler32(data));

			var header = new MemoryStream();
			WriteBigEndian(header, (uint)width);
			WriteBigEndian(header, (uint)height);
			header.WriteByte(8);
			header.WriteByte((byte)(alpha ? 6 : 2));
			header.WriteByte(0);
			header.WriteByte(0);
			header.WriteByte(0);

			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			WriteChunk(png, "IHDR", header.ToArray());
			WriteChunk(png, "IDAT", zlib.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteChunk(Stream stream, string type, byte[] data)
		{
			byte[] typeBytes = Encoding.ASCII.GetBytes(type);
			WriteBigEndian(stream, (uint)data.Length);
			stream.Write(typeBytes, 0, 4);
			stream.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			crc = Crc32(crc, typeBytes);
			crc = Crc32(crc, data);
			WriteBigEndian(stream, crc ^ 0xFFFFFFFF);
		}

		static void WriteBigEndian(Stream stream, uint value)
		{
			stream.WriteByte((byte)(value >> 24));
			stream.WriteByte((byte)(value >> 16));
			stream.WriteByte((byte)(value >> 8));
			stream.WriteByte((byte)value);
		}

		static uint Crc32(uint crc, byte[] data)
		{
			foreach (byte b in data)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			return crc;
		}

		static uint Adler32(byte[] data)
		{
			uint a = 1, b = 0;
			foreach (byte value in data)
			{
				a = (a + value) % 65521;
				b = (b + a) % 65521;
			}
			return (b << 16) | a;
		}
	}
}
