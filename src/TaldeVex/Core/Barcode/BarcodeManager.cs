/*
 * Creates barcode images as Asset objects using ZXing. GetInstance maps a BarcodeType to a
 * manager. The six linear formats share OneDBarcodeManager with the matching ZXing format, QR_CODE
 * gets QRCodeManager, and any other type gets DefaultBarcodeManager, which returns the input as a
 * text asset. The image managers return null for null or empty input, or when no image bytes are
 * produced.
 */
using System.Linq;
using UnityEngine;
using TaldeVex.Domain.Model;
using TaldeVex.Core.Tools;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace TaldeVex.Core.Barcode
{
    /**
     * Class to get an instance of a BarcodeManager.
     * Use BarcodeType to define the type of barcode to be created.
     * Calling GetBarcode() from the BarcodeManager will return an
     * Asset instance corresponding to the BarcodeType and the
     * dark and light colors given.
     */
    public abstract class BarcodeManager
    {

        /// <summary>
        /// Default colors used by the one-argument GetBarcode: dark modules in black on a white
        /// background.
        /// </summary>
        protected static readonly Color DARK_COLOR = Color.black;
        protected static readonly Color LIGHT_COLOR = Color.white;

        public static BarcodeManager GetInstance(BarcodeType barcodeType)
        {
            switch (barcodeType)
            {
                case BarcodeType.EAN_8:
                    return new OneDBarcodeManager(BarcodeFormat.EAN_8);
                case BarcodeType.EAN_13:
                    return new OneDBarcodeManager(BarcodeFormat.EAN_13);
                case BarcodeType.CODE_128:
                    return new OneDBarcodeManager(BarcodeFormat.CODE_128);
                case BarcodeType.CODE_39:
                    return new OneDBarcodeManager(BarcodeFormat.CODE_39);
                case BarcodeType.UPC_A:
                    return new OneDBarcodeManager(BarcodeFormat.UPC_A);
                case BarcodeType.CODABAR:
                    return new OneDBarcodeManager(BarcodeFormat.CODABAR);
                case BarcodeType.QR_CODE:
                    return new QRCodeManager();
                default:
                    // Types with no image encoder here fall back to a plain text asset.
                    return new DefaultBarcodeManager();
            }
        }

        public Asset GetBarcode(string inputData)
        {
            return GetBarcode(inputData, DARK_COLOR, LIGHT_COLOR);
        }
        public abstract Asset GetBarcode(string inputData, Color dark, Color light);
    }

    public class DefaultBarcodeManager : BarcodeManager
    {
        public override Asset GetBarcode(string inputData, Color dark, Color light)
        {
            // Does no encoding: the data is wrapped as a TEXT asset with no bytes, so the result
            // is never null, even for empty input.
            return new Asset(inputData, AssetType.TEXT, null);
        }
    }

    public class OneDBarcodeManager : BarcodeManager
    {

        private readonly BarcodeFormat barcodeFormat;
        
        public OneDBarcodeManager(BarcodeFormat barcodeFormat)
        {
            this.barcodeFormat = barcodeFormat;
        }

        public override Asset GetBarcode(string inputData, Color dark, Color light)
        {

            if (string.IsNullOrEmpty(inputData))
            {
                return null;
            }

            // The writer is given only the format, so the matrix size comes from ZXing's default
            // options.
            BarcodeWriter barcodeWriter = new BarcodeWriter() { Format = barcodeFormat};
            BitMatrix bitMatrix = barcodeWriter.Encode(inputData);

            // The matrix is drawn in the caller's colors into image bytes; a null result becomes a
            // null asset.
            byte[] bytes = Texture2DDrawingUtils.ConvertToImage(bitMatrix, dark, light);
            if (bytes != null)
            {
                return new Asset(inputData, AssetType.IMAGE, bytes);
            }
            else
            {
                return null;
            }
        }
    }

    public class QRCodeManager : BarcodeManager
    {
        public override Asset GetBarcode(string inputData, Color dark, Color light)
        {
            if (string.IsNullOrEmpty(inputData))
            {
                return null;
            }
            // The QR code is always rendered at 256 by 256, giving 65,536 pixels, which is the
            // exact count SetPixels32 needs for the texture created below.
            Color32[] colors = Encode(inputData, 256, 256);
            Texture2D texture = new Texture2D(256, 256);
            texture.SetPixels32(colors);
            // The texture is stored as PNG bytes in an IMAGE asset.
            var encodedBytes = texture.EncodeToPNG();
            if (encodedBytes != null)
            {
                return new Asset(inputData, AssetType.IMAGE, encodedBytes);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the ZXing writer with QR options sized to the given width and height, and returns
        /// its rendered pixels.
        /// </summary>
        private Color32[] Encode(string textForEncoding, int width, int height)
        {
            var writer = new BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new QrCodeEncodingOptions
                {
                    Height = height,
                    Width = width
                }
            };
            return writer.Write(textForEncoding);
        }
    }
}
