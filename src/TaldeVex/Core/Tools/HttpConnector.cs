/*
 * Blocking HTTP helpers with retry loops. GetData fetches XML text through the project's Request
 * class by polling its state, GetWebHeaderCollection returns only the response headers from a
 * single WebRequest, and GetAsset downloads raw bytes with WebRequest. Failures are logged through
 * CoreLogger and surface as ServerErrorException or, once retries run out, as
 * ServerTimeoutException.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net;
using TaldeVex.Domain.Exception;
using TaldeVex.Core.HTTP;

namespace TaldeVex.Core.Tools
{
	public class HttpConnector
	{
		private static readonly String LOG_CLASSNAME = "HttpConnector";		

		/// <summary>
		/// Performs at least one GET even when retries is 0, because the loop is do-while. With
		/// retries 3, each of three failed attempts decrements it, and the third failure ends in
		/// ServerTimeoutException. timeout is in milliseconds, and 0 or less means there is no
		/// deadline.
		/// </summary>
		public static string GetData(string url, int retries, int timeout, bool validateCtxml)
		{			
			string	result = null;		
			Request request;
			string message;
		
			do
			{
				// A new Request is built on every attempt, so nothing carries over from a failed
				// try.
				request 								= new Request("GET", url);
       			request.AddHeader("Accept", "application/xml");
				request.Send ();
				DateTime deadline						= DateTime.UtcNow.AddMilliseconds(timeout);
				// Polls the request until it either reports an exception, reaches Done or runs out of time.
				while(true)
				{
					if (request.exception != null)
					{
						// A socket failure is not retried: it is logged and rethrown at once as
						// ServerErrorException. Any other exception uses up one retry.
						if (request.exception is System.Net.Sockets.SocketException)
						{
							message						= " [" + url + "]: error getting data from server";							
							CoreLogger.LogError(LOG_CLASSNAME, message, request.exception);							
							throw new ServerErrorException(message, request.exception);
						}
						else
						{
							retries--;
							CoreLogger.LogWarning(LOG_CLASSNAME, "Could not open url [" + url + "] Retries left=" + retries);
						}
						break;	
					}
					else if (request.state == RequestState.Done)
					{
						break;	
					}
					else if (timeout > 0 && DateTime.UtcNow >= deadline)
					{
						retries--;
						CoreLogger.LogWarning(LOG_CLASSNAME, "Timed out on url [" + url + "] Retries left=" + retries);
						break;
					}
				}
				
				// Returns only for a finished request with no exception and a response. When
				// validateCtxml is set, text lacking an XML declaration or ctxml tag throws
				// ServerErrorException instead of being retried.
				if (request.exception == null && request.response != null && request.state == RequestState.Done)	       			 	
	    		{						
						result 							= request.response.Text;
																	
						CoreLogger.LogDebug(LOG_CLASSNAME, "Response from url [" + url + "]:\n" + result);                                  
						
						if (validateCtxml && !validateCtxmlResponseText(result))
						{				
							message						= "Not ctxml from url [" + url + "]:\n" + result;
							CoreLogger.LogError(LOG_CLASSNAME, message);
							throw new ServerErrorException(message);
						}
		                return result;
		        } 
			}
			while (retries > 0);
					
			// Reached after retries are exhausted. It throws ServerTimeoutException whether the
			// attempts failed by timeout or by non-socket errors.
			string error 								= "Could not open url [" + url + "]";

			CoreLogger.LogError(LOG_CLASSNAME, error);
			throw new ServerTimeoutException(error);
		}

		// Returns response HEADERS		
		public static NameValueCollection GetWebHeaderCollection(string url, int timeout)
		{
			CoreLogger.LogDebug(LOG_CLASSNAME, "GetWebHeaderCollection called with url [" + url + "] and timeout [" + timeout + "]");
			WebRequest request 							= null;
			WebResponse response 						= null;
			
			request										= WebRequest.Create(url);
			// WebRequest.Timeout is in milliseconds and bounds the GetResponse call.
			request.Timeout								= timeout;
			
			try
			{
				// There is no retry here: a WebException or ApplicationException is logged and
				// rethrown wrapped in ServerErrorException.
				response								= request.GetResponse();
								
				if (response != null)
				{
					CoreLogger.LogDebug(LOG_CLASSNAME, "Retreived sync data from server");
					return response.Headers;
				}
			}
			catch(WebException ex)
			{
				string msg								= " [" + url + "]: error getting sync data from server";											
				CoreLogger.LogError(LOG_CLASSNAME, msg, ex);
				throw new ServerErrorException(msg, ex);
			}
			catch(ApplicationException ex)
			{
				string msg								= " [" + url + "]: error getting sync data from server";											
				CoreLogger.LogError(LOG_CLASSNAME, msg, ex);
				throw new ServerErrorException(msg, ex);
			}
			finally
			{
				// Cleanup errors are swallowed, including the NullReferenceException from Close
				// when GetResponse threw and response is still null.
				try
				{
					response.Close();
					request.Abort();
				}
				catch(Exception)				{}
			}
			
			// Reached only if GetResponse returned null.
			string error 								= " [" + url + "]: error getting sync data from server";

			CoreLogger.LogError(LOG_CLASSNAME, error);
			throw new ServerErrorException(error);
		}

		public static byte[] GetAsset(string url, int retries, int timeout)
		{
			// A null or empty url returns null without any request. A malformed url returns null
			// on the first pass, so callers must treat null as "no asset".
			if(String.IsNullOrEmpty(url))
			{				
				return null;
			}
			
			CoreLogger.LogDebug(LOG_CLASSNAME, "GetAsset called with url [" + url + "], timeout [" + timeout + "] reties [" + retries + "]");
			
			WebRequest request 							= null;
			
			do
			{
				try
				{
					if (!IsValidUrl(url))
					{
						CoreLogger.LogWarning(LOG_CLASSNAME, "Url [" + url + "] is mulformed. Aborting download.");
						return null;
					}
					
					if (url.StartsWith("https:"))
					{
						// This sets the process-wide ServicePointManager callback, which then
						// applies to every later HTTPS request in the process, not just this one.
						ServicePointManager.ServerCertificateValidationCallback = AcceptAllCertifications;
					}
				
					request								= WebRequest.Create(url);
					request.Timeout						= timeout;
					
					
					using (WebResponse response = request.GetResponse())
					{
						// Copies the body in 4096-byte chunks until Read returns 0; the final
						// zero-length Write writes nothing.
						byte[] btyeBuffer 				= new byte[4096];
						using (Stream input = response.GetResponseStream())
						{
							using (MemoryStream outputMemStream = new MemoryStream())
							{
								int bytesRead;
								do {
									bytesRead 			= input.Read(btyeBuffer, 0, btyeBuffer.Length);
									outputMemStream.Write(btyeBuffer, 0, bytesRead);
								} while (bytesRead != 0);
								
								CoreLogger.LogDebug(LOG_CLASSNAME, "Data received succesfully from [" + url + "]");
								return outputMemStream.ToArray();
							}
						}
					}
				}
				catch (WebException wex)
				{
					CoreLogger.LogDebug(LOG_CLASSNAME, wex.StackTrace);
				}
				catch(TimeoutException ex)
				{
					CoreLogger.LogDebug(LOG_CLASSNAME, ex.StackTrace);
				}
				catch(ApplicationException aex)
				{
					CoreLogger.LogDebug(LOG_CLASSNAME, aex.StackTrace);
				}
				finally
				{
					// Aborts the request after every pass, including the successful return. The
					// catch hides the NullReferenceException raised when Create failed and request
					// is null.
					try
					{
						request.Abort();
						request					= null;
					}
					catch(Exception)		{}
				}
				// As in GetData, retries counts total attempts with a minimum of one. For example,
				// retries 2 allows two downloads before ServerTimeoutException.
				retries--;
					
				CoreLogger.LogWarning(LOG_CLASSNAME, "Could not open url [" + url + "] Retries left=" + retries);
			}
			while (retries > 0);
				
			string error 								= "Could not open url [" + url + "]";
			
			CoreLogger.LogError(LOG_CLASSNAME, error);
			throw new ServerTimeoutException(error);
		}
		
		/// <summary>
		/// Returns true only when the handshake reported no SSL policy errors.
		/// </summary>
		public static bool AcceptAllCertifications(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certification, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors) {
			return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
		}
		
		/// <summary>
		/// Accepts only absolute URIs, so a relative path such as "img/a.png" is rejected.
		/// </summary>
		private static bool IsValidUrl(string url)
		{
			Uri uri;
			return Uri.TryCreate(url, UriKind.Absolute, out uri);
		}
		
		/// <summary>
		/// Runs a case-sensitive substring test anywhere in the text. A body containing "&lt;?xml"
		/// or "&lt;ctxml" passes, while an HTML error page without either fails.
		/// </summary>
		private static bool validateCtxmlResponseText(string text)
		{	
			return text.IndexOf("<?xml") >= 0 || text.IndexOf("<ctxml") >= 0;
		}		
	}
}
