/*
 * Serializable question kinds valued zero to six, with Unknown pinned at 999.
 */
namespace TaldeVex.Domain.Model
{
	[System.Serializable]
	public enum QuestionType 
	{
		Multichoice, 
		Multichoice2, 
		Eliminator, 
		Picture, 
		Picture2,
        Multichoice_ABC,
        Multichoice2_ABC,
		Unknown=999
	}
}
