// Stand-in for the JPGEncoder script (a JPEG encoder of a Texture2D): encodes with the StbImageWriteSharp package.
using System;
using System.IO;
using StbImageWriteSharp;
using UnityEngine;

/// <summary>Encodes a texture as a JPEG file's bytes.</summary>
public class JPGEncoder
{
	byte[] bytes;

	/// <summary>Encodes texture at quality (0..100); done at once.</summary>
	public JPGEncoder(Texture2D texture, float quality)
	{
		int w = texture.width, h = texture.height, row = w * 3;
		byte[] rgb = texture.GetRawRGB();
		// The texture's rows go from the bottom up, a JPEG's from the top down.
		byte[] topDown = new byte[rgb.Length];
		for (int y = 0; y < h; y++)
			Buffer.BlockCopy(rgb, (h - 1 - y) * row, topDown, y * row, row);
		using (MemoryStream stream = new MemoryStream())
		{
			new ImageWriter().WriteJpg(topDown, w, h, ColorComponents.RedGreenBlue, stream, Mathf.Clamp((int)quality, 1, 100));
			bytes = stream.ToArray();
		}
	}

	/// <summary>Whether the encoding has finished.</summary>
	public bool isDone
	{
		get { return bytes != null; }
	}

	/// <summary>The JPEG file's bytes, once isDone.</summary>
	public byte[] GetBytes()
	{
		return bytes;
	}
}
