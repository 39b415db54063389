/*
 * Base for the COM classes: holds a copied array of event scripts that subclasses run by index.
 */
using System;
using TaldeVex.Core.Tools;

namespace TaldeVex.Backend.Com
{
	public abstract class BaseCOM
	{
		private Script[] eventScripts; 

		protected BaseCOM() 
		{

		}

		public abstract void Initialize();

		public void InitScripts(Script[] scriptsArr) 
		{
			eventScripts = new Script[scriptsArr.Length];
			Array.Copy(scriptsArr, eventScripts, scriptsArr.Length);
		}

		/// <summary>
		/// Returns false and logs when no scripts are set or the index is past the end.
		/// </summary>
		public bool RunEventScript( int eventIdx ) 
		{
			if(eventScripts != null && eventScripts.Length > eventIdx) 
			{
				eventScripts[eventIdx].Run();
				return true;
			}
			else
			{
				CoreLogger.LogDebug(this, "No event scripts");
				return false;
			}
		}
	}
}
