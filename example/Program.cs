using System;
using UnityEngine;
using com.pelsalio.starsdk;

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
			GameObject go = new GameObject("StarSDK");
			SDKConnector sdk = go.AddComponent<SDKConnector>();
			go.AddComponent<Game>();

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
	}
}
