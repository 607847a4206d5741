// Stand-in for the event collector server: takes POSTed JSON batches on a loopback URL.
namespace Fenvolix.IDAnalytics.Collector
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Specialized;
	using System.IO;
	using System.Net;
	using System.Text.Json;
	using System.Threading;

	/// <summary>
	/// Answers 200 to a body that parses as JSON, keeping and printing it on one line, and 400 to any other.
	/// </summary>
	public sealed class Collector : IDisposable
	{
		private readonly HttpListener m_listener = new HttpListener();

		public readonly ConcurrentQueue<(NameValueCollection headers, string body)> received = new ConcurrentQueue<(NameValueCollection, string)>();

		public Collector(string url)
		{
			m_listener.Prefixes.Add(url.TrimEnd('/') + "/");
			m_listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public static void Main(string[] args)
		{
			using (new Collector(args[0]))
			{
				Console.WriteLine("Collector listening on " + args[0]);
				Thread.Sleep(Timeout.Infinite);
			}
		}

		public void Dispose()
		{
			m_listener.Close();
		}

		private void Serve()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = m_listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}

				var body = new StreamReader(context.Request.InputStream).ReadToEnd();
				try
				{
					JsonDocument.Parse(body).Dispose();
					received.Enqueue((context.Request.Headers, body));
					Console.WriteLine(body.TrimEnd());
				}
				catch (JsonException)
				{
					context.Response.StatusCode = 400;
				}

				context.Response.Close();
			}
		}
	}
}
