// Stand-in for UnityEngine's asset types: Texture, Texture2D (keeps the image bytes), AudioClip, TextAsset.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		static readonly byte[] blankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");
		byte[] image;

		internal Texture2D() : this(1, 1) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		public bool LoadImage(byte[] data)
		{
			bool png = data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
			bool jpg = data != null && data.Length >= 2 && data[0] == 0xFF && data[1] == 0xD8;
			if (!png && !jpg) return false;
			image = (byte[])data.Clone();
			if (png)
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			return true;
		}

		/// <summary>
		/// Returns the bytes LoadImage kept, even JPEG, or else a fixed image; Unity instead
		/// encodes the texture's pixels as PNG.
		/// </summary>
		public byte[] EncodeToPNG() { return (byte[])(image ?? blankPng).Clone(); }
	}

	public sealed class AudioClip : Object
	{
		internal AudioClip() { }
	}

	public class TextAsset : Object
	{
		readonly string content;
		public TextAsset() : this("") { }
		public TextAsset(string text) { content = text; }
		public string text { get { return content; } }
	}
}
