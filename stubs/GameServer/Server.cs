// Stands in for the game server: plain HTTP on 127.0.0.1 answering each form's action with the record the client parses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public partial class Server
	{
		// Status codes of the replies: 0 is success, anything else an error with its message in field 1.
		public const int OK = 0;
		public const int ERR_BAD_REQUEST = 100;
		public const int ERR_NO_USER = 101;
		public const int ERR_WRONG_PASSWORD = 102;
		public const int ERR_TAKEN_ID = 103;
		public const int ERR_TAKEN_NICKNAME = 104;
		public const int ERR_VERSION = 105;

		public Store Store = new Store();
		public Tables Tables = new Tables();
		public string Url = string.Empty;

		// Action name (the form's "action" field) to its handler; each area's file adds its own.
		private Dictionary<string, Func<Dictionary<string, string>, string>> actions = new Dictionary<string, Func<Dictionary<string, string>, string>>();
		// Plain pages served under the server's own URL (notice, attendance, shop, terms).
		private Dictionary<string, string> pages = new Dictionary<string, string>();
		// Pages made from their query and the store (attendance, shop, event notices).
		private Dictionary<string, Func<Dictionary<string, string>, string>> webPages = new Dictionary<string, Func<Dictionary<string, string>, string>>();
		private HttpListener listener;
		private Thread thread;

		public Server()
		{
			AddStartActions();
			AddMailActions();
			AddGachaActions();
			AddFriendActions();
			AddQuestActions();
			AddPvpActions();
			AddWebActions();
			AddMenuActions();
			AddCardsActions();
			AddCardWorkActions();
			AddDungeonActions();
			AddRaidActions();
			AddBattleActions();
			AddTutorialActions();
			AddItemActions();
		}

		public string Start(int port)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Url = string.Format("http://127.0.0.1:{0}/", port);
			listener = new HttpListener();
			listener.Prefixes.Add(Url);
			listener.Start();
			thread = new Thread(Run);
			thread.IsBackground = true;
			thread.Start();
			return Url;
		}

		public void Stop()
		{
			if (listener != null)
			{
				listener.Close();
				listener = null;
			}
		}

		// Answers one form as the HTTP handler does; tests may call it directly.
		public string Handle(Dictionary<string, string> form)
		{
			string action;
			Func<Dictionary<string, string>, string> handler;
			if (!form.TryGetValue("action", out action) || !actions.TryGetValue(action, out handler))
			{
				return Error(ERR_BAD_REQUEST, "unknown action");
			}
			lock (Store.Lock)
			{
				try
				{
					return handler(form);
				}
				catch (NoUser)
				{
					return Error(ERR_NO_USER, "No account has this id.");
				}
			}
		}

		// The account that the form's "userid" names; where none has it, the action answers ERR_NO_USER.
		private Account User(Dictionary<string, string> form)
		{
			Account account = Store.Find(Get(form, "userid"));
			if (account == null)
			{
				throw new NoUser();
			}
			return account;
		}

		private sealed class NoUser : Exception
		{
		}

		public static string Error(int status, string message)
		{
			return status + "&" + message;
		}

		public static string Get(Dictionary<string, string> form, string key)
		{
			string value;
			if (form.TryGetValue(key, out value) && value != null)
			{
				return value;
			}
			return string.Empty;
		}

		private void Run()
		{
			HttpListener current = listener;
			while (current != null && current.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = current.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Answer(context);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(e);
				}
			}
		}

		private void Answer(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string path = request.Url.AbsolutePath.Trim('/');
			string reply;
			string page;
			Func<Dictionary<string, string>, string> webPage;
			if (request.HttpMethod == "GET" && pages.TryGetValue(path, out page))
			{
				reply = page;
			}
			else if (request.HttpMethod == "GET" && webPages.TryGetValue(path, out webPage))
			{
				Dictionary<string, string> query = new Dictionary<string, string>();
				ReadPairs(request.Url.Query.TrimStart('?'), query);
				lock (Store.Lock)
				{
					reply = webPage(query);
				}
			}
			else
			{
				Dictionary<string, string> form = new Dictionary<string, string>();
				ReadPairs(request.Url.Query.TrimStart('?'), form);
				if (request.HasEntityBody)
				{
					using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
					{
						ReadBody(reader.ReadToEnd(), request.ContentType, form);
					}
				}
				reply = Handle(form);
			}
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			context.Response.ContentType = "text/plain; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		private static void ReadBody(string body, string contentType, Dictionary<string, string> form)
		{
			int at = contentType == null ? -1 : contentType.IndexOf("boundary=");
			if (at < 0)
			{
				ReadPairs(body, form);
				return;
			}
			string boundary = "--" + contentType.Substring(at + 9).Trim('"');
			foreach (string part in body.Split(new string[] { boundary }, StringSplitOptions.None))
			{
				int head = part.IndexOf("\r\n\r\n");
				int name = part.IndexOf("name=\"");
				if (head < 0 || name < 0 || name > head)
				{
					continue;
				}
				string key = part.Substring(name + 6, part.IndexOf('"', name + 6) - name - 6);
				string value = part.Substring(head + 4);
				if (value.EndsWith("\r\n"))
				{
					value = value.Substring(0, value.Length - 2);
				}
				form[key] = value;
			}
		}

		private static void ReadPairs(string text, Dictionary<string, string> form)
		{
			foreach (string pair in text.Split('&'))
			{
				if (pair.Length == 0)
				{
					continue;
				}
				int eq = pair.IndexOf('=');
				string key = eq < 0 ? pair : pair.Substring(0, eq);
				string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
				form[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
			}
		}
	}
}
