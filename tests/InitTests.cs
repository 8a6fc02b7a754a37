/*
 * Checks init with no device SDK installed, which falls back to account login, and checks that
 * DeviceInfo matches the engine's values on this machine.
 */
using UnityEngine;
using com.pelsalio.starsdk;
using Xunit;

namespace com.pelsalio.tests
{
	public class InitTests
	{
		[Fact]
		public void InitWithoutDeviceSdkFallsBackToAccountLogin()
		{
			Recorder game;
			SDKConnector sdk = Harness.Start(out game);
			Assert.Equal("{\"code\":\"0\"}", game.got["OnInit"]);
			Assert.False(sdk.IsSDK);
			Assert.Equal("1", sdk.ACID);
		}

		[Fact]
		public void DeviceInfoReadsThisMachine()
		{
			DeviceInfo info = DeviceInfo.deviceInfo;
			Assert.Equal(SystemInfo.deviceUniqueIdentifier, info.deviceid);
			Assert.False(string.IsNullOrEmpty(info.SystemHardward));
			Assert.False(string.IsNullOrEmpty(info.SystemSoftware));
			// Only the text before '|' in StarUtil.GetResolution is expected, such as "0 x 0"
			// where Screen finds no frame buffer.
			Assert.Equal(Screen.width + " x " + Screen.height, info.resolution);
			Assert.Equal(Screen.height, info.screenHeight);
			Assert.Contains(info.network, new[] { "wifi", "mobile", "none" });
		}
	}
}
