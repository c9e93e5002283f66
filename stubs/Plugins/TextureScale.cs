// Stand-in for the TextureScale script (resizes a Texture2D in place): a plain bilinear resize of the texture's pixels.
using System;
using UnityEngine;

/// <summary>Resizes textures in place.</summary>
public static class TextureScale
{
	/// <summary>Resizes texture to newWidth x newHeight with bilinear filtering.</summary>
	public static void Bilinear(Texture2D texture, int newWidth, int newHeight)
	{
		int w = texture.width, h = texture.height;
		byte[] src = texture.GetRawRGB();
		byte[] dst = new byte[newWidth * newHeight * 3];
		// The corners of the new texture fall on the corners of the old one.
		float ratioX = newWidth > 1 ? (float)(w - 1) / (newWidth - 1) : 0;
		float ratioY = newHeight > 1 ? (float)(h - 1) / (newHeight - 1) : 0;
		for (int y = 0; y < newHeight; y++)
		{
			float sy = y * ratioY;
			int y0 = (int)sy, y1 = Math.Min(y0 + 1, h - 1);
			float fy = sy - y0;
			for (int x = 0; x < newWidth; x++)
			{
				float sx = x * ratioX;
				int x0 = (int)sx, x1 = Math.Min(x0 + 1, w - 1);
				float fx = sx - x0;
				for (int c = 0; c < 3; c++)
				{
					float top = src[(y0 * w + x0) * 3 + c] * (1 - fx) + src[(y0 * w + x1) * 3 + c] * fx;
					float bottom = src[(y1 * w + x0) * 3 + c] * (1 - fx) + src[(y1 * w + x1) * 3 + c] * fx;
					dst[(y * newWidth + x) * 3 + c] = (byte)Math.Round(top * (1 - fy) + bottom * fy);
				}
			}
		}
		texture.SetRawRGB(newWidth, newHeight, dst);
	}
}
