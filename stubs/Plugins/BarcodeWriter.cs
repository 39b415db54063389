// Stand-in for the Unity flavour of ZXing's non-generic BarcodeWriter (Write returns Color32[]), written
// for this project from its caller src/TaldeVex/Core/Barcode/BarcodeManager.cs; encoding is ZXing.Net's
// own (BarcodeWriter<T>), only the rendering into Unity pixels is here.
using UnityEngine;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing
{
	public class BarcodeWriter : BarcodeWriter<Color32[]>
	{
		public BarcodeWriter() { Renderer = new Color32Pixels(); }

		/// <summary>Black modules on white, one pixel per matrix cell, rows bottom-up as Texture2D.SetPixels32 takes them.</summary>
		class Color32Pixels : IBarcodeRenderer<Color32[]>
		{
			static readonly Color32 Black = new Color32(0, 0, 0, 255), White = new Color32(255, 255, 255, 255);

			public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content) { return Render(matrix, format, content, null); }

			public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
			{
				int w = matrix.Width, h = matrix.Height;
				Color32[] pixels = new Color32[w * h];
				for (int y = 0; y < h; y++)
					for (int x = 0; x < w; x++)
						pixels[(h - 1 - y) * w + x] = matrix[x, y] ? Black : White;
				return pixels;
			}
		}
	}
}
