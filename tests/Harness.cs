using System.Collections.Generic;
using UnityEngine;
using com.pelsalio.starsdk;
using com.pelsalio.stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace com.pelsalio.tests
{
	/// <summary>
	/// The game's side in the tests: keeps what each callback got, by callback name.
	/// </summary>
	public class Recorder : MonoBehaviour
	{
		public readonly Dictionary<string, string> got = new Dictionary<string, string>();

		private void OnInit(string result) { got["OnInit"] = result; }
		private void OnLogin(string result) { got["OnLogin"] = result; }
		private void OnLogout(string result) { got["OnLogout"] = result; }
		private void OnExit(string result) { got["OnExit"] = result; }
		private void OnSku(string result) { got["OnSku"] = result; }
		private void OnPay(string result) { got["OnPay"] = result; }
		private void OnPayCancel(string result) { got["OnPayCancel"] = result; }
	}

	public static class Harness
	{
		public static readonly string serverURL = new AccountServer().Start();
		private static int made;

		/// <summary>A GameObject with SDKConnector and the recorder, as the example joins them; init done.</summary>
		public static SDKConnector Start(out Recorder game)
		{
			SDKConnector.serverURL = serverURL;
			SDKConnector.openid = string.Empty;
			GameObject go = new GameObject("StarSDK" + made++);
			SDKConnector sdk = go.AddComponent<SDKConnector>();
			game = go.AddComponent<Recorder>();
			sdk.StarSDKInit("OnInit", "OnLogout", "OnExit");
			return sdk;
		}
	}
}
