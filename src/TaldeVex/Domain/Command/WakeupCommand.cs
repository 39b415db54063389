/*
 * Carries a single wakeup image asset, set at construction and exposed through a getter.
 */
using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Command
{
	public class WakeupCommand : BaseCommand
	{
		protected readonly Asset wakeupImage;
		public WakeupCommand(Asset wakeupImage)
		{
			this.wakeupImage = wakeupImage;
		}
		public Asset WakeupImage { get { return wakeupImage; } }
		public override string ToString()
		{
			return string.Format("[WakeupCommand: wakeupImage={0}]", wakeupImage);
		}
	}
}
