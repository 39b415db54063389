/*
 * Common base for commands: it carries an optional ApplicationException as data instead of
 * throwing it, and HasException is true whenever one is set.
 */
using System;

namespace TaldeVex.Domain.Command
{
	public abstract class BaseCommand
	{
        protected BaseCommand()
		{
		}
		protected ApplicationException exception;

		public ApplicationException Exception 
		{
            get { return exception; }
			set { exception = value; }
		}
		public bool HasException()
		{
			return exception != null;
		}
	}
}
