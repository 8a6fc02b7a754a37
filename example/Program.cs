/*
 * Runs the SDK as a console program. Main starts the in-memory account server and stores its URL
 * in SDKConnector.serverURL, optionally switches to the Android path, and builds one GameObject
 * holding both SDKConnector and Game, with an SDK_GARDATEC on that same object. It then reads
 * standard input one line at a time until end of input, and each command word calls SDKConnector
 * or SDK_GARDATEC. SDKConnector answers through the Game methods named in those calls, which print
 * what they get. Register and email answers go to the print delegate instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
			// The argument is not printed; the device test expects DeviceSDK.exit to deliver an
			// empty string here.
			Console.WriteLine("exit callback");
		}

		private void OnSku(string result)
		{
			// The details are read from the SDKConnector on this same GameObject, not parsed from
			// result, so Game must share the GameObject with SDKConnector as Main arranges;
			// otherwise GetComponent gives null.
			List<StarSkuDetail> details = gameObject.GetComponent<SDKConnector>().Details;
			Console.WriteLine("sku detail callback: " + details.Count + " found");
			foreach(StarSkuDetail d in details)
				Console.WriteLine("sku: " + d.fpid + ", " + d.productName + ", " + d.productInfo + ", " + d.price_info + " (" + d.price + " " + d.currency + ")");
		}

		private void OnPay(string result)
		{
			Console.WriteLine("pay callback: " + result);
		}

		private void OnPayCancel(string result)
		{
			Console.WriteLine("pay cancel callback: " + result);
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
			// Only a first argument of exactly "android" selects the device path. DeviceSDK is
			// registered under the Java name STAR_SDK, so new AndroidJavaClass(STAR_SDK) finds it;
			// without this, that constructor throws AndroidJavaException.
			if(args.Length > 0 && args[0] == "android")
			{
				Application.platform = RuntimePlatform.Android;
				AndroidJavaClass.Installed[SDKConnector.STAR_SDK] = typeof(DeviceSDK);
			}
			GameObject go = new GameObject("StarSDK");
			SDKConnector sdk = go.AddComponent<SDKConnector>();
			go.AddComponent<Game>();
			SDK_GARDATEC account = new SDK_GARDATEC(go);
			// Register and email answers are printed as JSON through this delegate rather than
			// through Game.
			Action<LitJson.JsonData> print = data => Console.WriteLine("callback: " + data.ToJson());

			string line;
			while((line = Console.ReadLine()) != null)
			{
				// Empty entries are dropped, so "  login  bob  pw" gives ["login", "bob", "pw"]
				// and a blank line gives no words and is skipped.
				string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if(a.Length == 0)
					continue;
				switch(a[0])
				{
					case "init":
						sdk.StarSDKInit("OnInit", "OnLogout", "OnExit");
						// Without the device SDK, the tests expect IsSDK false and ACID "1"; with
						// DeviceSDK installed, ACID is "2", PT "google" and IsShowSDKLogin true.
						Console.WriteLine("IsSDK: " + sdk.IsSDK + ", ACID: " + sdk.ACID + ", PT: " + sdk.PT + ", gameName: " + sdk.gameName + ", IsShowSDKLogin: " + sdk.IsShowSDKLogin);
						break;
					case "register":
						// Missing words become "" through Arg, so "register bob" sends an empty
						// password and the server answers err "username and password are
						// required".
						account.Register(Arg(a, 1), Arg(a, 2), Arg(a, 3), print);
						break;
					case "login":
						if(sdk.IsSDK)
						{
							// On the device path the second word is the login type, defaulting to
							// LoginType_None; DeviceSDK answers code -1 for a type outside its
							// table.
							sdk.StarSDKLogin("OnLogin", a.Length > 1 ? a[1] : StarSDKLoginType.LoginType_None);
							break;
						}
						// The callback name is handed over first, and account.login then checks
						// name and password; the answer arrives at OnLogin, in the same order as
						// the tests' Login helper.
						sdk.StarSDKLogin("OnLogin");
						account.login(Arg(a, 1), Arg(a, 2));
						break;
					case "email":
						account.AddEmail(Arg(a, 1), Arg(a, 2), Arg(a, 3), print);
						break;
					case "logout":
						sdk.StarSDKLogout("OnLogout");
						break;
					case "skus":
						// Every word after "skus" is a product id; with DeviceSDK, "skus gem_330
						// no_such_id" yields one detail, because ids missing from its catalogue
						// are dropped.
						sdk.StarSDKGetSkuDetail(a.Skip(1).ToArray(), "OnSku");
						break;
					case "pay":
						// openid is the static value that a login sets and a logout resets to "".
						sdk.StarSDKPay(new StarPayInfo { fpid = Arg(a, 1), price = Arg(a, 2), openid = SDKConnector.openid }, "OnPay", "OnPayCancel");
						break;
					case "float":
						// Any second word other than "hide", including none, shows the float view.
						if(Arg(a, 1) == "hide")
							sdk.StarSDKHideFloatView();
						else
							sdk.StarSDKShowFloatView();
						break;
					case "submit":
						sdk.StarSDKSubmitExtendData(new StarExtendDataInfo { type = Arg(a, 1), userId = SDKConnector.openid });
						break;
					case "exit":
						// Exit is only a device call: DeviceSDK.exit answers
						// StarSDKDoExitCallBack, which reaches OnExit.
						if(sdk.IsSDK)
							DeviceSDK.exit();
						else
							Console.WriteLine("exit is the device's back key: start with -- android");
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
			// A missing argument gives "" instead of an IndexOutOfRangeException; for example,
			// Arg(["login"], 1) returns "".
			return i < a.Length ? a[i] : string.Empty;
		}
	}
}
