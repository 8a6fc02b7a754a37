/*
 * Drives the username and password account flow against the account server that Harness starts
 * once for the whole run. Each test instance gets a fresh GameObject, already initialised, with
 * SDKConnector and Recorder, and its own SDK_GARDATEC. Answers are read from Recorder.got by
 * callback name, or from the answer field that register and email callbacks fill. The static users
 * counter gives each instance a new name (player0, player1, and so on), because the server keeps
 * users for the run and refuses a taken name.
 */
using System.Net;
using System.Net.Sockets;
using LitJson;
using UnityEngine;
using com.pelsalio.starsdk;
using Xunit;

namespace com.pelsalio.tests
{
	public class AccountTests
	{
		private static int users;
		private readonly Recorder game;
		private readonly SDKConnector sdk;
		private readonly SDK_GARDATEC account;
		private readonly string user = "player" + users++;
		private JsonData answer;

		public AccountTests()
		{
			sdk = Harness.Start(out game);
			account = new SDK_GARDATEC(sdk.gameObject);
		}

		/// <summary>
		/// The callback name is handed over first and the answer is read as soon as login returns,
		/// so these tests need the login to have finished by then.
		/// </summary>
		private JsonData Login(string pass)
		{
			sdk.StarSDKLogin("OnLogin");
			account.login(user, pass);
			return JsonMapper.ToObject(game.got["OnLogin"]);
		}

		[Fact]
		public void RegisterThenLogin()
		{
			// The '&' checks that the password survives the query string intact: cut at it, the
			// server would store "se", which WrongPasswordFails expects to be refused.
			account.Register(user, "se&cret", user + "@example.org", data => answer = data);
			JsonData login = Login("se&cret");
			Assert.Equal("0", (string)login["code"]);
			Assert.Equal((string)answer["uid"], (string)login["uid"]);
			Assert.Equal(SDKConnector.sessionkey, (string)login["sessionkey"]);
			// A successful login is expected to store the username in PlayerPrefs under
			// "userNameLogin".
			Assert.Equal(user, PlayerPrefs.GetString("userNameLogin"));
		}

		[Fact]
		public void BindEmail()
		{
			// The email is left empty at register and bound afterwards; the server answers code
			// "0" only when the name, the password and a non-empty email all pass.
			account.Register(user, "se&cret", string.Empty, data => { });
			account.AddEmail(user, "se&cret", user + "@example.org", data => answer = data);
			Assert.Equal("0", (string)answer["code"]);
		}

		[Fact]
		public void LogoutClearsTheSession()
		{
			account.Register(user, "secret", string.Empty, data => { });
			Login("secret");
			sdk.StarSDKLogout("OnLogout");
			Assert.Equal("{\"code\":\"0\"}", game.got["OnLogout"]);
			Assert.Equal(string.Empty, SDKConnector.openid);
			Assert.Equal(string.Empty, SDKConnector.sessionkey);
		}

		[Fact]
		public void WrongPasswordFails()
		{
			account.Register(user, "se&cret", string.Empty, data => { });
			JsonData login = Login("se");
			// The server answers only {"err": ...} here, yet the game is expected to get code -1
			// with that text as msg.
			Assert.Equal("-1", (string)login["code"]);
			Assert.Equal("wrong username or password", (string)login["msg"]);
			Assert.Equal(string.Empty, SDKConnector.openid);
		}

		[Fact]
		public void RegisterWithAnEmptyFieldFails()
		{
			account.Register(user, string.Empty, string.Empty, data => answer = data);
			// An empty password makes the server answer only an "err" key, and the callback is
			// expected to get it as is.
			Assert.True(((System.Collections.IDictionary)answer).Contains("err"));
		}

		[Fact]
		public void UnreachableServerGivesCodeMinusOne()
		{
			// The probe takes a free port and stops at once, so nothing listens there and every
			// request is refused.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			SDKConnector.serverURL = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/Star.php";
			probe.Stop();
			Responder.OutTime = 2;
			SDK_GARDATEC offline = new SDK_GARDATEC(sdk.gameObject);

			offline.Register(user, "secret", string.Empty, data => answer = data);
			Assert.Equal("-1", (string)answer["code"]);
			sdk.StarSDKLogin("OnLogin");
			offline.login(user, "secret");
			Assert.Equal("-1", (string)JsonMapper.ToObject(game.got["OnLogin"])["code"]);
			// Removed so that the next assertion sees only VerifyLogin's answer, not the failed
			// login's.
			game.got.Remove("OnLogin");
			sdk.VerifyLogin();
			Assert.Equal("-1", (string)JsonMapper.ToObject(game.got["OnLogin"])["code"]);
			Responder.OutTime = 20;
		}

		[Fact]
		public void TimedOutRequestIsAborted()
		{
			// This listener accepts connections but never reads or answers, so the request can
			// only end by running out of time; "" is the expected result.
			TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
			silent.Start();
			Responder.OutTime = 1;
			string got = null;
			new Responder().CallServer(sdk, "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/Star.php", re => got = re);
			Responder.OutTime = 20;
			Assert.Equal(string.Empty, got);
			using(TcpClient client = silent.AcceptTcpClient())
			{
				client.ReceiveTimeout = 3000;
				byte[] buffer = new byte[4096];
				// Reads until the client closes its side (Read returns 0); if the connection stays
				// open, the 3000 ms receive timeout throws and the test fails, which shows the
				// timed-out request was aborted.
				while(client.GetStream().Read(buffer, 0, buffer.Length) > 0)
				{
				}
			}
			silent.Stop();
		}
	}
}
