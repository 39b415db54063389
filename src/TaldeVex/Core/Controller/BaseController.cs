/*
 * Abstract base whose subclasses do their setup in Initialize, not the constructor.
 */
namespace TaldeVex.Core.Controller
{
	public abstract class BaseController 
	{
		protected BaseController ()
		{
		}
		
		public abstract void Initialize();
		
	}
}
