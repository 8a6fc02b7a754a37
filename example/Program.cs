using System;
using UnityEngine;
using com.pelsalio.starsdk;
using com.pelsalio.stubs;

namespace com.pelsalio.example
{
	/// <summary>
	/// The game's side: the callback methods whose names it hands to SDKConnector.
	/// </summary>
	public class Game : MonoBehaviour
	{
		private void OnInit(string result)
		{
			Console.WriteLine("init callback: " + result);
		}

		private void OnLogin(string result)
		{
			Console.WriteLine("login callback: " + result);
		}

		private void OnLogout(string result)
		{
			Console.WriteLine("logout callback: " + result);
		}

		private void OnExit(string result)
		{
			Console.WriteLine("exit callback");
		}
	}

	/// <summary>
	/// The host's part: a GameObject with SDKConnector and the game, then one typed command a line.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			SDKConnector.serverURL = new AccountServer().Start();
			GameObject go = new GameObject("StarSDK");
			SDKConnector sdk = go.AddComponent<SDKConnector>();
			go.AddComponent<Game>();
			SDK_GARDATEC account = new SDK_GARDATEC(go);
			Action<LitJson.JsonData> print = data => Console.WriteLine("callback: " + data.ToJson());

			string line;
			while((line = Console.ReadLine()) != null)
			{
				string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if(a.Length == 0)
					continue;
				switch(a[0])
				{
					case "init":
						sdk.StarSDKInit("OnInit", "OnLogout", "OnExit");
						Console.WriteLine("IsSDK: " + sdk.IsSDK + ", ACID: " + sdk.ACID + ", PT: " + sdk.PT + ", gameName: " + sdk.gameName + ", IsShowSDKLogin: " + sdk.IsShowSDKLogin);
						break;
					case "register":
						account.Register(Arg(a, 1), Arg(a, 2), Arg(a, 3), print);
						break;
					case "login":
						sdk.StarSDKLogin("OnLogin");
						account.login(Arg(a, 1), Arg(a, 2));
						break;
					case "email":
						account.AddEmail(Arg(a, 1), Arg(a, 2), Arg(a, 3), print);
						break;
					case "logout":
						sdk.StarSDKLogout("OnLogout");
						break;
					case "device":
						DeviceInfo info = DeviceInfo.deviceInfo;
						Console.WriteLine("deviceid: " + info.deviceid + "\nhardware: " + info.SystemHardward + "\nsoftware: " + info.SystemSoftware
							+ "\nresolution: " + info.resolution + "\nscreen: " + info.screenWidth + " x " + info.screenHeight
							+ "\nnetwork: " + info.network + "\noperator: " + info.TelcomOper);
						break;
					default:
						Console.WriteLine("unknown command: " + a[0]);
						break;
				}
			}
		}

		private static string Arg(string[] a, int i)
		{
			return i < a.Length ? a[i] : string.Empty;
		}
	}
}
