using UnityEngine;
using com.pelsalio.starsdk;

namespace com.pelsalio.starutil
{
	/// <summary>
	/// Reads the device through the engine; the operator comes from the device SDK on Android.
	/// </summary>
	public static class StarUtil
	{
		public static string GetDeviceId()
		{
			return SystemInfo.deviceUniqueIdentifier;
		}

		public static string GetSystemHardward()
		{
			return SystemInfo.deviceModel;
		}

		public static string GetSystemSoftware()
		{
			return SystemInfo.operatingSystem;
		}

		public static string GetTelcomOper()
		{
			if(Application.platform != RuntimePlatform.Android)
				return string.Empty;

			using(AndroidJavaClass starUtil_Android = new AndroidJavaClass(SDKConnector.STAR_SDK))
			{
				return starUtil_Android.CallStatic<string>("getTelcomOper");
			}
		}

		/// <summary>"W x H|W*H": the text, then the size that DeviceInfo splits.</summary>
		public static string GetResolution()
		{
			return Screen.width + " x " + Screen.height + "|" + Screen.width + "*" + Screen.height;
		}

		public static string GetNetwork()
		{
			switch(Application.internetReachability)
			{
				case NetworkReachability.ReachableViaLocalAreaNetwork:
					return "wifi";
				case NetworkReachability.ReachableViaCarrierDataNetwork:
					return "mobile";
				default:
					return "none";
			}
		}
	}
}
