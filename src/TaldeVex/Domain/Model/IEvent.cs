namespace TaldeVex.Domain.Model
{
	/// <summary>
	/// Marker of the events a trigger source hands to its controller's OnEvent (sound cue, AR,
	/// migration).
	/// </summary>
	public interface IEvent
	{
	}
}
