/*
 * Barcode symbologies with implicit values counting from zero, starting at ALPHA_NUMERIC.
 */
namespace TaldeVex.Core.Barcode
{
	public enum BarcodeType
	{
		ALPHA_NUMERIC,
		CODE_128,
		CODE_39,
		EAN_8,
		EAN_13,
		UPC_A,
		CODABAR,
		QR_CODE,
		PDF_147,
		DATA_MATRIX
	}
}
