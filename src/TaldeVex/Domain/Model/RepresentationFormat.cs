/*
 * Serializable code formats, from ALPHA_NUMERIC at zero through QR_CODE at seven.
 */
namespace TaldeVex.Domain.Model
{
	[System.Serializable]
	public enum RepresentationFormat 
	{
		ALPHA_NUMERIC, 
		CODE_128, 
		CODE_39, 
		EAN_8, 
		EAN_13, 
		UPC_A, 
		CODABAR, 
		QR_CODE,
	}
}
