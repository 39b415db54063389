namespace TaldeVex.Core.Native.Utils
{
	/// <summary>
	/// iOS supported only
	/// </summary>
	public enum ScalingMode
	{
		/// <summary>
		/// None is 0, so an unset ScalingMode asks for no scaling.
		/// </summary>
		None,
		AspectFit,
		Fill,
	}
}
