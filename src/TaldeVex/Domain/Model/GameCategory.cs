/*
 * Serializable game categories; None is zero, so it is the default value.
 */
namespace TaldeVex.Domain.Model
{
	[System.Serializable]
	public enum GameCategory
	{
		None, 
		SymmetricPracticeGame, 
		AsymmetricPracticeGame, 
		CSChallenge,
		CSCompetition,
		CinimeCompetition,
		CinimeOndemand
	}
}
