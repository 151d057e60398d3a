/*
 * Tests the game's HTTP request queue against a real local listener. Endpoint serves canned
 * replies, picked by path and hit count, and routes the service address to itself through
 * EngineHost.UrlMap. Client adds the queue as a component and counts its lost-connection,
 * wrong-user-data and reconnect events. Each test makes requests, lets engine time pass, then
 * checks replies, hit counts, attempts and open connections.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Evolution.Web;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class HttpQueueTests : EngineTest
	{
		const string Service = "http://evo-service.test/ws/";

		static string Envelope(int code)
		{
			return "{\"code\":" + code + ",\"servertime\":1,\"status\":\"s\",\"data\":{}}";
		}

		/// <summary>A local web service: the reply is chosen by path and hit number; null never answers.</summary>
		sealed class Endpoint : IDisposable
		{
			readonly HttpListener _Listener = new HttpListener();
			readonly Func<string, int, string> _Reply;
			public readonly ConcurrentDictionary<string, int> Hits = new ConcurrentDictionary<string, int>();

			public Endpoint(Func<string, int, string> reply)
			{
				_Reply = reply;
				// Binding to port 0 makes the OS pick a free port; the probe is stopped so the
				// HttpListener can take that port.
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
				probe.Stop();
				_Listener.Prefixes.Add(url);
				_Listener.Start();
				EngineHost.UrlMap[Service] = url;
				Task.Run(Serve);
			}

			async Task Serve()
			{
				while (true)
				{
					HttpListenerContext context;
					// Closing the listener in Dispose makes GetContextAsync throw, which ends this
					// loop.
					try { context = await _Listener.GetContextAsync(); }
					catch (Exception) { return; }
					string path = context.Request.Url.AbsolutePath.Trim('/');
					// The hit count is raised before the reply is chosen, so the first request to
					// a path sees n = 1.
					string body = _Reply(path, Hits.AddOrUpdate(path, 1, (k, n) => n + 1));
					// The context is left open with no response, so the client waits until its own
					// timeout.
					if (body == null) continue;
					byte[] bytes = Encoding.UTF8.GetBytes(body);
					context.Response.ContentLength64 = bytes.Length;
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					context.Response.Close();
				}
			}

			public void Dispose()
			{
				EngineHost.UrlMap.Remove(Service);
				_Listener.Close();
			}
		}

		/// <summary>The queue as the web service manager adds it, with its events counted.</summary>
		sealed class Client
		{
			public readonly EvoHttpConnection Web;
			public readonly List<string> Replies = new List<string>();
			public int Lost, Wrong, Reconnecting;

			public Client()
			{
				Booted.Ensure();
				Web = new GameObject("Webservice").AddComponent<EvoHttpConnection>();
				Web.ConnectionLost += () => Lost++;
				Web.WrongUserData += () => Wrong++;
				Web.TryingToReconnect += () => Reconnecting++;
			}

			public EvoHttpRequest Get(string path)
			{
				var request = new EvoHttpRequest { Url = Service + path + "?method=GetPlayer&jsonstring={}", CallBackAction = Replies.Add };
				Web.Get(request);
				return request;
			}
		}

		[Fact]
		public void ReplyReachesTheCallback()
		{
			using (new Endpoint((path, n) => Envelope(0)))
			{
				var queue = new Client();
				queue.Get("player");
				EngineHost.Wait(1f);

				Assert.Equal(new[] { Envelope(0) }, queue.Replies);
				Assert.Equal(0, queue.Web.openConnections);
				Assert.Equal(0, queue.Lost + queue.Wrong + queue.Reconnecting);
			}
		}

		[Fact]
		public void ErrorCodesRaiseTheirEventsAndStillCallBack()
		{
			// A non-JSON body is counted as a lost connection like code 3, so "lost" and "garbage"
			// give Lost = 2.
			using (new Endpoint((path, n) => path == "lost" ? Envelope(3) : path == "wrong" ? Envelope(100) : "<html>busy</html>"))
			{
				var queue = new Client();
				queue.Get("lost");
				queue.Get("wrong");
				queue.Get("garbage");
				EngineHost.Wait(1.5f);

				Assert.Equal(2, queue.Lost);
				Assert.Equal(1, queue.Wrong);
				Assert.Equal(3, queue.Replies.Count);
			}
		}

		[Fact]
		public void EmptyRepliesAreRetriedUntilTheAttemptsRunOut()
		{
			using (var server = new Endpoint((path, n) => ""))
			{
				var queue = new Client();
				queue.Web.MaxAttempts = 2;
				var request = queue.Get("empty");
				EngineHost.Wait(2f);

				// MaxAttempts = 2 gives the first try plus two retries, so 3 hits; each empty
				// reply raises a reconnect event, and running out raises Lost once without calling
				// back.
				Assert.Equal(3, server.Hits["empty"]);
				Assert.Equal(3, request.Attempts);
				Assert.Equal(3, queue.Reconnecting);
				Assert.Equal(1, queue.Lost);
				Assert.Empty(queue.Replies);
				Assert.Equal(0, queue.Web.openConnections);
			}
		}

		[Fact]
		public void SilentEndpointTimesOutOnceAndIsRetried()
		{
			// The old value is restored in the finally block so later tests see it unchanged.
			int settle = EngineHost.SettleMilliseconds;
			EngineHost.SettleMilliseconds = 10;
			try
			{
				using (var server = new Endpoint((path, n) => n == 1 ? null : Envelope(0)))
				{
					var queue = new Client();
					queue.Web.Timeout = 0.5f;
					var request = queue.Get("slow");
					EngineHost.Wait(3f);

					// The first hit gets no answer and times out after 0.5 s; the retry is
					// answered. Attempts still reads 1 after these two hits.
					Assert.Equal(2, server.Hits["slow"]);
					Assert.Equal(1, request.Attempts);
					Assert.Equal(1, queue.Reconnecting);
					Assert.Equal(new[] { Envelope(0) }, queue.Replies);
					Assert.Equal(0, queue.Web.openConnections);
				}
			}
			finally
			{
				EngineHost.SettleMilliseconds = settle;
			}
		}
	}
}
