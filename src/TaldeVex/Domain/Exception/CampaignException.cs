/*
 * Campaign-related ApplicationException; the inner-exception constructor keeps the original cause
 * attached.
 */
using System;

namespace TaldeVex.Domain.Exception
{
	public class CampaignException : ApplicationException
	{
		public CampaignException(string message) : base(message)
		{
		}
		public CampaignException(string message, System.Exception inner) : base(message, inner)
		{
		}
	}
}
