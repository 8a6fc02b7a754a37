/*
 * Runs the SDK on its device path, with the platform set to Android and DeviceSDK installed under
 * the Java name STAR_SDK. The constructor does both before Harness.Start runs init, and Dispose
 * undoes both so that later test classes get the account path again. Each check reads the JSON
 * that a Recorder callback got; server checks of a device sign-in still go to the shared account
 * server.
 */
using System;
using System.IO;
using LitJson;
using UnityEngine;
using com.pelsalio.starsdk;
using com.pelsalio.starutil;
using com.pelsalio.stubs;
using Xunit;

namespace com.pelsalio.tests
{
	public class DeviceSdkTests : IDisposable
	{
		private readonly Recorder game;
		private readonly SDKConnector sdk;
		/// <summary>
		/// Field initialisers run before the constructor body, so this keeps the platform from
		/// before it is set to Android.
		/// </summary>
		private readonly RuntimePlatform platform = Application.platform;

		public DeviceSdkTests()
		{
			Application.platform = RuntimePlatform.Android;
			AndroidJavaClass.Installed[SDKConnector.STAR_SDK] = typeof(DeviceSDK);
			sdk = Harness.Start(out game);
		}

		public void Dispose()
		{
			AndroidJavaClass.Installed.Remove(SDKConnector.STAR_SDK);
			Application.platform = platform;
		}

		private JsonData Got(string callBack)
		{
			return JsonMapper.ToObject(game.got[callBack]);
		}

		[Fact]
		public void InitTakesTheDeviceSdkAnswer()
		{
			// These are DeviceSDK.init's values: acid "2" becomes ACID, platformType "google"
			// becomes PT, and gameName and isShowSDKLogin carry over.
			Assert.Equal("0", (string)Got("OnInit")["code"]);
			Assert.True(sdk.IsSDK);
			Assert.Equal("2", sdk.ACID);
			Assert.Equal("google", sdk.PT);
			Assert.Equal("Star Stand-in", sdk.gameName);
			Assert.True(sdk.IsShowSDKLogin);
		}

		[Fact]
		public void OperatorComesFromTheDeviceSdk()
		{
			Assert.Equal(DeviceSDK.getTelcomOper(), StarUtil.GetTelcomOper());
		}

		[Fact]
		public void SignInIsVerifiedByTheServer()
		{
			// DeviceSDK maps LoginType_Google to uid 80004 and makes a new session key, which
			// SDKConnector.sessionkey is expected to hold afterwards.
			sdk.StarSDKLogin("OnLogin", StarSDKLoginType.LoginType_Google);
			Assert.Equal("0", (string)Got("OnLogin")["code"]);
			Assert.Equal("80004", (string)Got("OnLogin")["uid"]);
			Assert.Equal(SDKConnector.sessionkey, (string)Got("OnLogin")["sessionkey"]);
			// '+', '/' and '=' test the key's URL escaping: the server echoes openid and
			// sessionkey for SDK.login, so the text only comes back unchanged if it is sent
			// intact.
			SDKConnector.sessionkey = "k+y/0=";
			sdk.VerifyLogin();
			Assert.Equal("k+y/0=", (string)Got("OnLogin")["sessionkey"]);
		}

		[Fact]
		public void FailedSignInReachesTheGame()
		{
			// DeviceSDK answers code -1 and a msg naming any type outside its table.
			sdk.StarSDKLogin("OnLogin", "LoginType_Unknown");
			Assert.Equal("-1", (string)Got("OnLogin")["code"]);
			Assert.Contains("LoginType_Unknown", (string)Got("OnLogin")["msg"]);
		}

		[Fact]
		public void LogoutGoesThroughTheDeviceSdk()
		{
			sdk.StarSDKLogin("OnLogin", StarSDKLoginType.LoginType_None);
			sdk.StarSDKLogout("OnLogout");
			Assert.Equal("0", (string)Got("OnLogout")["code"]);
			Assert.Equal(string.Empty, SDKConnector.openid);
		}

		[Fact]
		public void AnotherUidWhileLoggedInLogsOut()
		{
			sdk.StarSDKLogin("OnLogin", StarSDKLoginType.LoginType_None);
			// Cleared so that only the second login's callbacks count; a different uid (80003
			// after 80001) is expected to log out, with no OnLogin.
			game.got.Clear();
			sdk.StarSDKLogin("OnLogin", StarSDKLoginType.LoginType_Facebook);
			Assert.Equal("0", (string)Got("OnLogout")["code"]);
			Assert.False(game.got.ContainsKey("OnLogin"));
			Assert.Equal(string.Empty, SDKConnector.openid);
		}

		[Fact]
		public void ProductDetailsHoldOnlyCatalogueIds()
		{
			// DeviceSDK keeps only ids in its catalogue, so no_such_id drops out and one detail
			// remains, with price as the string "4.99".
			sdk.StarSDKGetSkuDetail(new[] { "gem_330", "no_such_id" }, "OnSku");
			Assert.True(game.got.ContainsKey("OnSku"));
			StarSkuDetail detail = Assert.Single(sdk.Details);
			Assert.Equal("gem_330", detail.fpid);
			Assert.Equal("4.99", detail.price);
		}

		[Fact]
		public void PayAnswersPaidOrCancelled()
		{
			// pay reads NextPay and resets it to Unpaid, so each setting covers exactly one pay
			// call.
			DeviceSDK.NextPay = DeviceSDK.PayAnswer.Paid;
			sdk.StarSDKPay(new StarPayInfo { fpid = "gem_60", price = "0.99" }, "OnPay", "OnPayCancel");
			Assert.Equal("{\"code\":\"0\"}", game.got["OnPay"]);
			DeviceSDK.NextPay = DeviceSDK.PayAnswer.Cancelled;
			sdk.StarSDKPay(new StarPayInfo { fpid = "gem_60", price = "0.99" }, "OnPay", "OnPayCancel");
			// DeviceSDK sends an empty string for a cancel, yet OnPayCancel is expected to get
			// {"code":"0"}.
			Assert.Equal("{\"code\":\"0\"}", game.got["OnPayCancel"]);
		}

		[Fact]
		public void UnpaidReachesThePayCallback()
		{
			// NextPay is left at Unpaid, so DeviceSDK answers code -1 with a msg.
			sdk.StarSDKPay(new StarPayInfo { fpid = "gem_60", price = "0.99" }, "OnPay", "OnPayCancel");
			Assert.Equal("-1", (string)Got("OnPay")["code"]);
			Assert.True(((System.Collections.IDictionary)Got("OnPay")).Contains("msg"));
		}

		[Fact]
		public void ExtendDataReachesTheDeviceSdkAsJson()
		{
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			// DeviceSDK logs the JSON through Debug.Log, which writes to Console.Out; the output
			// is put back before the asserts, so a failing assert cannot leave it redirected.
			Console.SetOut(log);
			sdk.StarSDKSubmitExtendData(new StarExtendDataInfo { type = StarExtendDataInfo.Type_LvUp, userLv = "12" });
			Console.SetOut(console);
			Assert.Contains("submitExtendData: {\"type\":\"Type_LvUp\",", log.ToString());
			Assert.Contains("\"userLv\":\"12\"", log.ToString());
		}

		[Fact]
		public void ExitRequestReachesTheGame()
		{
			// Called directly, as the device's back key would be, and the empty answer is expected
			// to reach OnExit.
			DeviceSDK.exit();
			Assert.Equal(string.Empty, game.got["OnExit"]);
		}
	}
}
