/*
 * Serializable prize awarding groups, from ONE2ONE at zero through ALL at three.
 */
namespace TaldeVex.Domain.Model
{
	[System.Serializable]
	public enum PrizeAwardingGroupType
	{
		ONE2ONE, 
		ONKNOCKOUT, 
		SUBSETCORRECT,
		ALL
	}
}
