// Stand-in for the device's native SDK Java class (sign-in, store and billing): a plain replacement
// that the host installs in AndroidJavaClass.Installed under SDKConnector.STAR_SDK. It answers as the
// device does, by SendMessage to the GameObject named in init's ObserverGameObject. Billing answers
// unpaid unless a test sets NextPay.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.pelsalio.stubs
{
	public static class DeviceSDK
	{
		public enum PayAnswer { Unpaid, Paid, Cancelled }

		/// <summary>How the next pay answers; only a test sets it, and it goes back to Unpaid.</summary>
		public static PayAnswer NextPay = PayAnswer.Unpaid;

		private static string observer;

		private static readonly Dictionary<string, string> accounts = new Dictionary<string, string>
		{
			{ "LoginType_None", "80001" },
			{ "LoginType_GameCenter", "80002" },
			{ "LoginType_Facebook", "80003" },
			{ "LoginType_Google", "80004" }
		};

		private static readonly string[][] catalogue =
		{
			new[] { "gem_60", "US$0.99", "0.99", "60 gems", "A pouch of gems", "USD" },
			new[] { "gem_330", "US$4.99", "4.99", "330 gems", "A chest of gems", "USD" },
			new[] { "monthly_card", "US$9.99", "9.99", "Monthly card", "Gems every day for 30 days", "USD" }
		};

		private static void Answer(string method, object data)
		{
			GameObject.Find(observer).SendMessage(method, data as string ?? LitJson.JsonMapper.ToJson(data));
		}

		public static void init(string json)
		{
			observer = (string)LitJson.JsonMapper.ToObject(json)["ObserverGameObject"];
			Answer("StarSDKInitCallBack", new Dictionary<string, object> { { "code", "0" }, { "acid", "2" },
				{ "isShowSDKLogin", true }, { "platformType", "google" }, { "gameName", "Star Stand-in" } });
		}

		public static void login(string type)
		{
			if(!accounts.ContainsKey(type))
			{
				Answer("StarSDKLoginCallBack", new Dictionary<string, string> { { "code", "-1" }, { "msg", "unknown login type " + type } });
				return;
			}
			Answer("StarSDKLoginCallBack", new Dictionary<string, string> { { "code", "0" }, { "uid", accounts[type] },
				{ "sessionkey", Guid.NewGuid().ToString("N") } });
		}

		public static void logout()
		{
			Answer("StarSDKLogoutCallBack", new Dictionary<string, string> { { "code", "0" } });
		}

		public static void getSkuDetails(string csv)
		{
			string[] ids = csv.Split(',');
			var details = catalogue.Where(sku => ids.Contains(sku[0])).Select(sku => new Dictionary<string, string> {
				{ "fpid", sku[0] }, { "price_info", sku[1] }, { "price", sku[2] },
				{ "productName", sku[3] }, { "productInfo", sku[4] }, { "currency", sku[5] } });
			Answer("StarSDKSkuDetailsCallBack", new Dictionary<string, string> { { "details", LitJson.JsonMapper.ToJson(details.ToList()) } });
		}

		public static void pay(string json)
		{
			Debug.Log("DeviceSDK pay: " + json);
			PayAnswer answer = NextPay;
			NextPay = PayAnswer.Unpaid;
			if(answer == PayAnswer.Cancelled)
				Answer("StarSDKPayCancelCallBack", string.Empty);
			else if(answer == PayAnswer.Paid)
				Answer("StarSDKPayCallBack", new Dictionary<string, string> { { "code", "0" } });
			else
				Answer("StarSDKPayCallBack", new Dictionary<string, string> { { "code", "-1" }, { "msg", "not paid: this stand-in has no billing" } });
		}

		public static void showFloatView()
		{
			Debug.Log("DeviceSDK showFloatView");
		}

		public static void hideFloatView()
		{
			Debug.Log("DeviceSDK hideFloatView");
		}

		public static void submitExtendData(string json)
		{
			Debug.Log("DeviceSDK submitExtendData: " + json);
		}

		public static string getTelcomOper()
		{
			return "Stand-in Mobile";
		}

		/// <summary>The host's back key.</summary>
		public static void exit()
		{
			Answer("StarSDKDoExitCallBack", string.Empty);
		}
	}
}
