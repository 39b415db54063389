/*
 * Announces a piece of unlocked content, carrying the content itself and a flag marking whether it
 * is a new item.
 */
using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Command
{
	public class ContentUnlockedCommand : BaseCommand
	{
		private readonly IContent content;
		private readonly bool isNewItem;
		public ContentUnlockedCommand(IContent content, bool isNewItem)
		{
			this.content = content;
			this.isNewItem = isNewItem;
		}
		public IContent Content
		{
			get { return content; }
		}
		public bool IsNewItem
		{
			get { return isNewItem; }
		}
	}
}
