/*
 * Serializable top-up card kinds, from UleCard at zero through JMCard at seven.
 */
namespace TaldeVex.Domain.Model
{
	[System.Serializable]
	public enum TopupType
	{
		UleCard, 
		CMCard, 
		NUCard, 
		CTCard, 
		LMCard, 
		FMCard, 
		ZMCard, 
		JMCard
	}
}
