/*
 * Exception for question decryption failures; the second constructor wraps the underlying error as
 * InnerException.
 */
using System;

namespace TaldeVex.Domain.Exception
{
	public class QuestionDecryptionException : ApplicationException
	{
		public QuestionDecryptionException(string message) : base(message)
		{
		}
		public QuestionDecryptionException(string message, System.Exception inner) : base(message, inner)
		{
		}
	}
}
