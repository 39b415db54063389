/*
 * Serializable action kinds, with NONE last at value four.
 */
namespace TaldeVex.Domain.Model 
{
    [System.Serializable]
    public enum ActionType 
	{ 
		BASKET,
		INSTANTANEOUS, 
		GAME, 
		POPUP,
		NONE 
	}
}
