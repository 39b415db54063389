/*
 * Carries a theme bundle for the receiver, set once and exposed through a read-only property.
 */
using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Command
{
	public class ThemeCommand : BaseCommand
	{
		protected readonly ThemeBundle themeBundle;
		public ThemeCommand(ThemeBundle themeBundle)
		{
			this.themeBundle = themeBundle;
		}
		public ThemeBundle ThemeBundle { get { return themeBundle; } }
		public override string ToString()
		{
			return string.Format("[ThemeCommand: themeBundle={0}]", themeBundle);
		}
	}
}
