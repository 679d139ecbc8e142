// Stand-in for the JPGEncoder script: encodes a Texture2D's pixels as real JPEG bytes with StbImageWriteSharp.
using System;
using System.IO;
using StbImageWriteSharp;
using UnityEngine;

public class JPGEncoder
{
	Texture2D texture;
	float quality;
	byte[] bytes;

	public JPGEncoder(Texture2D texture, float quality) { this.texture = texture; this.quality = quality; }

	public void doEncoding()
	{
		int w = texture.width, h = texture.height;
		Color[] px = texture.GetPixels();
		byte[] rgb = new byte[w * h * 3];
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
			{
				Color c = px[(h - 1 - y) * w + x]; // Unity rows run bottom-up
				int i = (y * w + x) * 3;
				rgb[i] = B(c.r); rgb[i + 1] = B(c.g); rgb[i + 2] = B(c.b);
			}
		using (MemoryStream ms = new MemoryStream())
		{
			new ImageWriter().WriteJpg(rgb, w, h, ColorComponents.RedGreenBlue, ms, (int)quality);
			bytes = ms.ToArray();
		}
	}

	public byte[] GetBytes() { return bytes; }

	static byte B(float v) { return (byte)(Math.Clamp(v, 0f, 1f) * 255 + 0.5f); }
}
