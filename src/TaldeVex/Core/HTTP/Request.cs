using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;

using TaldeVex.Core.Tools;

namespace TaldeVex.Core.HTTP
{
	/// <summary>
	/// One HTTP request sent on a worker thread. Send returns at once; the caller polls state and
	/// exception. Every failure ends with exception set: a SocketException when the connection
	/// cannot be made, a TimeoutException after timeout milliseconds, else the error met. The status
	/// code is not checked; gzip and deflate bodies are decoded.
	/// </summary>
	public class Request
	{
		private static readonly HttpClient client = new HttpClient(new HttpClientHandler { AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		public string method;
		public string url;
		public int timeout = 30000;
		public volatile Response response;
		public volatile Exception exception;
		public volatile RequestState state = RequestState.Waiting;
		private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();

		public Request(string method, string url)
		{
			this.method = method;
			this.url = url;
		}

		public void AddHeader(string name, string value)
		{
			headers.Add(new KeyValuePair<string, string>(name, value));
		}

		public void Send()
		{
			state = RequestState.Waiting;
			Thread thread = new Thread(Run);
			thread.IsBackground = true;
			thread.Start();
		}

		private void Run()
		{
			try
			{
				HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
				foreach (KeyValuePair<string, string> header in headers)
				{
					message.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
				using (CancellationTokenSource cancel = new CancellationTokenSource(timeout))
				{
					try
					{
						using (HttpResponseMessage answer = client.Send(message, cancel.Token))
						using (System.IO.MemoryStream body = new System.IO.MemoryStream())
						{
							state = RequestState.Reading;
							answer.Content.ReadAsStream(cancel.Token).CopyTo(body);
							response = new Response((int)answer.StatusCode, body.ToArray());
							state = RequestState.Done;
						}
					}
					catch (Exception inner)
					{
						for (Exception cause = inner; cause != null; cause = cause.InnerException)
						{
							if (cause is SocketException)
							{
								throw cause;
							}
						}
						if (inner is OperationCanceledException && cancel.IsCancellationRequested)
						{
							throw new TimeoutException("No answer from [" + url + "] within " + timeout + " ms");
						}
						throw new HTTPException(inner.Message);
					}
				}
			}
			catch (Exception e)
			{
				CoreLogger.LogDebug("Request", "Request to [" + url + "] failed: " + e.Message);
				exception = e;
			}
		}
	}

	/// <summary>
	/// The status code and body of an answer.
	/// </summary>
	public class Response
	{
		public readonly int status;
		public readonly byte[] bytes;

		public Response(int status, byte[] bytes)
		{
			this.status = status;
			this.bytes = bytes;
		}

		public string Text
		{
			get { return System.Text.Encoding.UTF8.GetString(bytes); }
		}
	}
}
