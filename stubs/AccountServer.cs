// Stand-in for the game's account server (the PHP service at SDKConnector.serverURL): a plain
// replacement on 127.0.0.1 and a free port, users kept in memory, answering JSON to ?api=... GET
// requests. A channel login (AC_ID other than "1") is not checked with the channel here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace com.pelsalio.stubs
{
	public class AccountServer
	{
		private class User
		{
			public string uid;
			public string password;
			public string email;
			public string sessionkey;
		}

		private readonly Dictionary<string, User> users = new Dictionary<string, User>();
		private readonly HttpListener listener = new HttpListener();

		/// <summary>Starts listening and answers the server's URL.</summary>
		public string Start()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Thread thread = new Thread(Serve);
			thread.IsBackground = true;
			thread.Start();
			return "http://127.0.0.1:" + port + "/Star.php";
		}

		private void Serve()
		{
			while(true)
			{
				HttpListenerContext context = listener.GetContext();
				byte[] body = Encoding.UTF8.GetBytes(LitJson.JsonMapper.ToJson(Answer(context.Request.QueryString)));
				context.Response.ContentType = "application/json";
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		private Dictionary<string, string> Answer(System.Collections.Specialized.NameValueCollection q)
		{
			string username = q["username"] ?? string.Empty;
			string password = q["password"] ?? string.Empty;
			User user;
			users.TryGetValue(username, out user);
			bool known = user != null && user.password == password;

			switch(q["api"])
			{
				case "User.register":
					if(username == string.Empty || password == string.Empty)
						return Error("username and password are required");
					if(user != null)
						return Error("username is taken");
					user = new User { uid = (users.Count + 1).ToString(), password = password, email = q["email"] };
					users[username] = user;
					return Session(user);
				case "User.login":
					return known ? Session(user) : Error("wrong username or password");
				case "User.boundEmail":
					if(!known)
						return Error("wrong username or password");
					if(string.IsNullOrEmpty(q["email"]))
						return Error("email is required");
					user.email = q["email"];
					return new Dictionary<string, string> { { "code", "0" } };
				case "SDK.login":
					string openid = q["openid"] ?? string.Empty;
					string sessionkey = q["sessionkey"] ?? string.Empty;
					bool good = q["AC_ID"] == "1"
						? sessionkey != string.Empty && users.Values.Any(u => u.uid == openid && u.sessionkey == sessionkey)
						: openid != string.Empty && sessionkey != string.Empty;
					if(!good)
						return new Dictionary<string, string> { { "code", "-1" } };
					return new Dictionary<string, string> { { "openid", openid }, { "sessionkey", sessionkey } };
				default:
					return Error("unknown api");
			}
		}

		private static Dictionary<string, string> Session(User user)
		{
			user.sessionkey = Guid.NewGuid().ToString("N");
			return new Dictionary<string, string> { { "uid", user.uid }, { "sessionkey", user.sessionkey } };
		}

		private static Dictionary<string, string> Error(string message)
		{
			return new Dictionary<string, string> { { "err", message } };
		}
	}
}
