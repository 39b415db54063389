/*
 * Serializable game modes, from None at zero through Dynamic at four.
 */
namespace TaldeVex.Domain.Model
{
	[System.Serializable]
	public enum GameMode
	{
		None, 
		Live, 
		PreRecorded,
		Static,
		Dynamic
	}
}
