/*
 * Photo source choices: camera is zero, album one, both two.
 */
namespace TaldeVex.Core.Native.Utils
{
	public enum PhotoPromptType
	{
		Camera = 0,
		Album,
		CameraAndAlbum,
	}
}
