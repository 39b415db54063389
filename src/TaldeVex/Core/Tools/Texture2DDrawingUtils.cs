/*
 * Draws into Unity textures. One method fills a pixel rectangle; the other renders a ZXing
 * BitMatrix as PNG bytes, one pixel per cell, with set bits in one colour and clear bits in the
 * other.
 */
using ZXing.Common;
using UnityEngine;

namespace TaldeVex.Core.Tools
{
    public class Texture2DDrawingUtils
    {
        /// <summary>
        /// Covers columns x to x+width-1 and rows y to y+height-1, so a zero or negative size draws
        /// nothing. Apply is not called here, so the caller applies the texture afterwards.
        /// </summary>
        public static void FillRectangle(Texture2D texture, Color color, int x, int y, int width, int height)
        {
            for (int i = x; i < (x + width); i++)
            {
                for (int j = y; j < (y + height); j++)
                {
                    texture.SetPixel(i, j, color);
                }
            }
        }

        public static byte[] ConvertToImage(BitMatrix bitMatrix, Color on, Color off)
        {
            // A null or empty matrix returns null rather than an empty image.
            if (bitMatrix == null || bitMatrix.Height < 1 || bitMatrix.Width < 1) return null;
            var qr = new Texture2D(bitMatrix.Width, bitMatrix.Height);
            for (int j = 0; j < bitMatrix.Height; j++)
            {
                // Each row arrives packed into 32-bit words, and bit b of word i is column b +
                // 32*i.
                var bitArr = bitMatrix.getRow(j, null);
                var arr = bitArr.Array;
                for (int i = 0; i < arr.Length; i++)
                {
                    for (int b = 0; b < 32; b++)
                    {
                        // The last word can hold padding bits past the width. For a width of 45,
                        // word 1 covers columns 32 to 63, and only bits 0 to 12 are drawn.
                        if (b + 32 * i < bitMatrix.Width)
                        {
                            qr.SetPixel(b + 32 * i, j, (arr[i] >> b & 1) == 1 ? on : off);
                        }
                    }
                }
            }
            // Commits the SetPixel changes to the texture before encoding.
            qr.Apply();
            return qr.EncodeToPNG();
        }
    }
}
