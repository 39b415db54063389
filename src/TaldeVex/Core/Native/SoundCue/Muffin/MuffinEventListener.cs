/*
 * Empty class with only a default constructor; it holds no state and has no behaviour.
 */
using UnityEngine;

namespace TaldeVex.Core.Native.SoundCue.Muffin {
	public class MuffinEventListener
	{
		public MuffinEventListener ()
		{
		}
	}
}
