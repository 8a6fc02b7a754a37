/*
 * Connects the game to a native Android SDK class through AndroidJavaClass and to an HTTP login
 * service, and reports every result to the game as JSON through Unity SendMessage. Each StarSDK*
 * request method stores the name of the game method to call back, then calls a static Java method.
 * The private *CallBack methods take JSON replies by SendMessage (SDK_GARDATEC reaches
 * StarSDKLoginCallBack this way), parse them, update shared state and forward a reduced JSON to
 * the stored name. Until an init reply sets AcId to something other than "1", IsSDK is false and
 * most request methods return without a native call. A successful login is checked again over HTTP
 * through Responder before loginCallBack hears of it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;

namespace com.pelsalio.starsdk
{
	public class SDKConnector : MonoBehaviour {
		/// <summary>
		/// Java class name handed to AndroidJavaClass; every native call in this file goes to a
		/// static method on it.
		/// </summary>
		public const string STAR_SDK = "com.xl.lrbattle.StarSDKUtil";
		private string _gameName;
		private bool _isShowSDKLogin;
		private List<StarSkuDetail> _details;
		private StarPayInfo payInfo;

		/// <summary>
		/// Names of game methods on this GameObject; each handler passes its reply to the matching
		/// name with SendMessage, so a name must match a method on a component of this object.
		/// </summary>
		internal string initCallBack;
		internal string loginCallBack;
		internal string logoutCallBack;
		internal string payCallBack;
		internal string payCancelCallBack;
		internal string doExitCallBack;
		private string skuDetailCallBack;
		/// <summary>
		/// "1" means no native SDK for IsSDK; only an init reply with code "0" and an acid key
		/// changes it, and it is sent as AC_ID in the verification URL.
		/// </summary>
		private string AcId = "1";
		private string curPT = string.Empty;
		private string apiName ;

		private GameObject ObserverGameObject
		{
			get{ return this.gameObject;}
		}
		/// <summary>
		/// Its request coroutines run on this component, because VerifyLogin passes this to
		/// CallServer.
		/// </summary>
		private Responder rep =new Responder ();

		#region iOS native interface
		[DllImport("__Internal")]
		private static extern void U3dInit(string jsondata);
		
		[DllImport("__Internal")]
		private static extern void U3dLogin(string jsondata);
		
		[DllImport("__Internal")]
		private static extern void U3dLogout();

		[DllImport("__Internal")]
		private static extern void U3dShowFloatView();
		
		[DllImport("__Internal")]
		private static extern void U3dHideFloatView();
		
		[DllImport("__Internal")]
		private static extern void U3dPay(string jsondata,bool showMutiPay);
		
		[DllImport("__Internal")]
		private static extern void U3dSubmitExtendData(string jsondata);

		#endregion
		
		public string gameName{
			get{ return _gameName;}
		}

		public bool IsShowSDKLogin{
			get{ return _isShowSDKLogin;}
		}

		public bool IsSDK{
			// False until an init reply supplies an acid other than "1".
			get{ return !AcId.Equals("1"); }
		}

		public string ACID{
			get{ return AcId; }
		}

		public string PT{
			get{ return curPT; }
		}

		public List<StarSkuDetail> Details{
			get{ return _details; }
		}
		/// <summary>
		/// The product name is only a default; a gameName in a successful init reply replaces it.
		/// </summary>
		private void Awake()
		{
			Debug.Log(transform.name);
			_gameName = Application.productName;
		}
		
		//================================================外部调用=====================================================//

		public void StarSDKInit(string initCallBack,string logoutCallBack,string doExitCallBack)
		{
			Debug.Log("StarSDKInit:"+initCallBack);
			this.initCallBack = initCallBack;
			this.logoutCallBack = logoutCallBack;
			this.doExitCallBack = doExitCallBack;

			// Init payload: this GameObject's name and serverURL, serialized by LitJson.
			Hashtable data = new Hashtable ();
			data.Add ("ObserverGameObject", this.gameObject.name);
			data.Add ("serverURL", serverURL);
			
				
				// On an AndroidJavaException the catch sends StarSDKInitCallBack a code "0" reply
				// with no acid, so AcId stays "1", the game is told init succeeded, and later
				// calls skip the native SDK.
				try
				{
					using(AndroidJavaClass starUtil_Android = new AndroidJavaClass(STAR_SDK))
					{
						starUtil_Android.CallStatic("init",LitJson.JsonMapper.ToJson(data));
					}
				}catch(AndroidJavaException ex)
				{
					LitJson.JsonData DebugResponse=new LitJson.JsonData();
					DebugResponse["code"]="0";
					ObserverGameObject.SendMessage("StarSDKInitCallBack",DebugResponse.ToJson());
				}
		}
		
		public void StarSDKGetSkuDetail(string[] skuids,string skuDetailCallBack)  
		{
			Debug.Log("getSkuDetails:"+skuDetailCallBack);
			this.skuDetailCallBack = skuDetailCallBack;
			// The callback name is stored before this check, so without the native SDK it is
			// called only if a details reply arrives later.
			if(!IsSDK)
				return;

				using(AndroidJavaClass starUtil_Android = new AndroidJavaClass(STAR_SDK))
				{
					// The IDs go over as one comma-joined string, e.g. {"a","b"} becomes "a,b".
					starUtil_Android.CallStatic("getSkuDetails",string.Join(",",skuids));
				}
		}
		
		public void StarSDKLogin(string loginCallBack, string type = StarSDKLoginType.LoginType_None)
		{
			Debug.Log("StarSDKLogin:"+loginCallBack);
			this.loginCallBack = loginCallBack;
			// Without the native SDK nothing answers here, but loginCallBack is already set, so a
			// username/password login through SDK_GARDATEC can still reach it via
			// StarSDKLoginCallBack.
			if(!IsSDK)
				return;

				using(AndroidJavaClass starUtil_Android = new AndroidJavaClass(STAR_SDK))
				{
					starUtil_Android.CallStatic("login",type);
				}
		}

		public void StarSDKLogout(string logoutCallBack)  
		{
			this.logoutCallBack = logoutCallBack;
			// Without the native SDK the logout completes locally: a code "0" reply goes through
			// StarSDKLogoutCallBack, which clears openid and sessionkey and tells logoutCallBack.
			if(!IsSDK)
			{
				LitJson.JsonData json = new LitJson.JsonData ();
				json ["code"] = "0";
				StarSDKLogoutCallBack (json.ToJson());
				return;
			}

				using(AndroidJavaClass starUtil_Android = new AndroidJavaClass(STAR_SDK))
				{
					starUtil_Android.CallStatic("logout");
				}
		}

		public void StarSDKPay(StarPayInfo info,string payCallBack,string payCancelCallBack,bool showMutiPay=false)  
		{
			this.payInfo = info;
			this.payCallBack = payCallBack;
			this.payCancelCallBack = payCancelCallBack;
			if(!IsSDK)
				return;

				using(AndroidJavaClass starUtil_Android = new AndroidJavaClass(STAR_SDK))
				{
					// LitJson serializes the public fields of StarPayInfo, so its field names
					// become the JSON keys.
					starUtil_Android.CallStatic("pay",LitJson.JsonMapper.ToJson(info));
				}
		}
		
		public void StarSDKShowFloatView()
		{
			if(!IsSDK)
				return;

				using(AndroidJavaClass starUtil_Android = new AndroidJavaClass(STAR_SDK))
				{
					starUtil_Android.CallStatic("showFloatView");
				}
		}

		public void StarSDKHideFloatView()
		{
			if(!IsSDK)
				return;

				using(AndroidJavaClass starUtil_Android = new AndroidJavaClass(STAR_SDK))
				{
					starUtil_Android.CallStatic("hideFloatView");
				}
		}

		public void StarSDKSubmitExtendData(StarExtendDataInfo info) 
		{
			if(!IsSDK)
				return;

				using(AndroidJavaClass starUtil_Android = new AndroidJavaClass(STAR_SDK))
				{
					// Same pattern as pay: the public fields of StarExtendDataInfo become the JSON
					// keys.
					starUtil_Android.CallStatic("submitExtendData",LitJson.JsonMapper.ToJson(info));
				}
		}

		/// <summary>
		/// Base endpoint for every HTTP call here; the api query parameter picks the operation, and
		/// SDK_GARDATEC copies this value into host when constructed.
		/// </summary>
		public static string serverURL=  "http://203.0.113.10/auth/amfphp/Services/Star.php";
		/// <summary>
		/// Static login state shared by all instances: set by a native login and again by the
		/// verification reply, cleared on logout, and a non-empty openid is compared with the uid
		/// of the next login.
		/// </summary>
		public static string openid = string.Empty;
		public static string sessionkey = string.Empty;

		//================================================回调=====================================================//
	
		private void StarSDKInitCallBack(string result) 
		{
			
		
			Debug.Log("===============StarSDKInitCallBack================"+result);
			LitJson.JsonData ret = LitJson.JsonMapper.ToObject(result);
			LitJson.JsonData InitCallBackResponse=new LitJson.JsonData();
			
			// The code is compared as text, so a JSON 0 number and a "0" string both count as
			// success.
			string code = ret["code"].ToString();
			if(code == "0")
			{
				// The keys read below are optional, so each is checked through the IDictionary
				// cast before it is read.
				if(((IDictionary)ret).Contains("acid"))
				{					
					AcId = ret["acid"].ToString();
				}

				if(((IDictionary)ret).Contains("isShowSDKLogin"))
				{
					// Expects a JSON boolean for isShowSDKLogin.
					_isShowSDKLogin = (bool)ret["isShowSDKLogin"];
				}

				if(((IDictionary)ret).Contains("platformType"))
				{
					curPT = ret["platformType"].ToString();
				}

				if(((IDictionary)ret).Contains("gameName"))
				{
					_gameName = ret["gameName"].ToString();
				}
			}else
			{
				if (((IDictionary)ret).Contains("msg"))
				{
					InitCallBackResponse["msg"]=ret["msg"];
				}
			}
			// The game gets only code and, on failure, msg; acid, platform type and game name stay
			// on this component and are read through its properties.
			InitCallBackResponse["code"]=code;
            ObserverGameObject.SendMessage(initCallBack,InitCallBackResponse.ToJson());
		}

		private void StarSDKLoginCallBack(string result) 
		{
			Debug.Log("===============StarSDKLoginCallBack================"+result);
			LitJson.JsonData ret = LitJson.JsonMapper.ToObject(result);
			LitJson.JsonData LoginCallBackResponse=new LitJson.JsonData();
			    

			string code = ret["code"].ToString();
			if(code == "0")
			{
				// If another account is already recorded (openid non-empty and different from the
				// new uid), the login becomes a logout: state is cleared, logoutCallBack gets code
				// "0", and loginCallBack gets nothing.
				if(openid!=String.Empty && openid != ret["uid"].ToString())
				{
					LitJson.JsonData json = new LitJson.JsonData ();
					json ["code"] = "0";
					this.StarSDKLogoutCallBack(json.ToJson());
					return;
				}

				LoginCallBackResponse["uid"] = ret["uid"].ToString();
				LoginCallBackResponse["sessionkey"] = ret["sessionkey"].ToString();

				// The game is not told yet on success; VerifyLogin sends these values to the
				// server, and VerifyLogin_t answers loginCallBack when the reply arrives.
				openid = ret["uid"].ToString();
				sessionkey = ret["sessionkey"].ToString();

				// Returns at once when IsSDK is false, like the hide call in the logout handler.
				StarSDKShowFloatView();
				VerifyLogin();
			}else{
				if (((IDictionary)ret).Contains("msg"))
				{
					LoginCallBackResponse["msg"]=ret["msg"];
				}
				LoginCallBackResponse["code"]=code;
				ObserverGameObject.SendMessage(loginCallBack,LoginCallBackResponse.ToJson());
			}
		}
	
		private void StarSDKLogoutCallBack(string result) 
		{
			Debug.Log("===============StarSDKLogoutCallBack================"+result);
			LitJson.JsonData ret = LitJson.JsonMapper.ToObject(result);
			LitJson.JsonData LogoutCallBackResponse=new LitJson.JsonData();
			
			string code = ret["code"].ToString();
			if(code == "0")
			{
				// Cleared so the next login is not taken as a change of account.
				openid = string.Empty;
				sessionkey = string.Empty;

				StarSDKHideFloatView ();

			}else{
				if (((IDictionary)ret).Contains("msg"))
				{
					LogoutCallBackResponse["msg"]=ret["msg"];
				}
			}
			LogoutCallBackResponse["code"]=code;
			ObserverGameObject.SendMessage(logoutCallBack,LogoutCallBackResponse.ToJson());
		}
		
		private void StarSDKPayCallBack(string result) 
		{
			Debug.Log("===============StarSDKPayCallBack================"+result);
			LitJson.JsonData ret = LitJson.JsonMapper.ToObject(result);
			LitJson.JsonData PayCallBackResponse=new LitJson.JsonData();
			
			string code = ret["code"].ToString();
			if(code == "0")
			{
			}else{
				if (((IDictionary)ret).Contains("msg"))
				{
					PayCallBackResponse["msg"]=ret["msg"];
				}
			}
			// Only code and, on failure, msg reach payCallBack; other fields of the native reply
			// are dropped.
			PayCallBackResponse["code"]=code;
			ObserverGameObject.SendMessage(payCallBack,PayCallBackResponse.ToJson());
		}
		
		private void StarSDKPayCancelCallBack(string result) 
		{
			Debug.Log("===============StarSDKPayCancelCallBack================"+result);
			LitJson.JsonData PayCancelCallBackResponse=new LitJson.JsonData();
			// Always reports code "0", whatever the result string holds.
			PayCancelCallBackResponse["code"]="0";
			ObserverGameObject.SendMessage(payCancelCallBack,PayCancelCallBackResponse.ToJson());
		}
		
		//退出游戏回调
		private void StarSDKDoExitCallBack(string result) 
		{
			Debug.Log("===============StarSDKDoExitCallBack================"+result);
			// The game method receives an empty string, not the native result.
			ObserverGameObject.SendMessage(doExitCallBack,string.Empty);
		}

		private void StarSDKSkuDetailsCallBack(string result) 
		{
			Debug.Log("===============StarSDKSkuDetailsCallBack================"+result);
			
			LitJson.JsonData ret = LitJson.JsonMapper.ToObject(result);
			// details is read as text and parsed again, so it is expected to be a JSON string
			// holding an array; each element needs all six keys that setData reads. Without
			// details the old list, or null, stays, and skuDetailCallBack is messaged either way.
			if(((IDictionary)ret).Contains("details") && ret["details"]!=null)
			{
				LitJson.JsonData details = LitJson.JsonMapper.ToObject(ret["details"].ToString());
				_details = new List<StarSkuDetail>();
				for(int i=0;i<details.Count;i++)
				{
					_details.Add(new StarSkuDetail().setData(details[i]));

					Debug.Log("===============StarSDKSkuDetailsCallBack======details=========="+_details[i].fpid);
				}
			}

			ObserverGameObject.SendMessage(skuDetailCallBack,string.Empty);
		}

		/// <summary>
		/// 浏览器 验证登录
		/// </summary>
		public void VerifyLogin()
		{
			this.apiName = "Verify";
			// Every platform other than Android, the editor included, is reported as "Ios".
			string strPlatform = Application.platform == RuntimePlatform.Android?"Android":"Ios";	
			// Only openid and sessionkey are escaped with Uri.EscapeDataString; AcId and the
			// platform go in as they are.
			string url =serverURL+"?api=SDK.login&AC_ID="+AcId+"&openid="+Uri.EscapeDataString(openid)+"&sessionkey="+Uri.EscapeDataString(sessionkey)+"&device="+strPlatform;
			// The logged URL leaves out openid and sessionkey.
			Debug.LogError("Verify:" + serverURL + "?api=SDK.login&AC_ID=" + AcId + "&device=" + strPlatform);
			// wwwCallBack receives the body, or an empty string after a timeout or error.
			rep.CallServer(this,url,wwwCallBack);
		}

		public void VerifyLogin_t(LitJson.JsonData jsondata)
		{
			LitJson.JsonData LoginCallBackResponse=new LitJson.JsonData();
			// Empty or unparsable replies arrive here from wwwCallBack with code "-1"; their msg
			// is replaced by a fixed text.
			if(((IDictionary)jsondata).Contains("err") || (((IDictionary)jsondata).Contains("code") && (string)jsondata["code"]=="-1"))
			{
				LoginCallBackResponse["code"]="-1";
				LoginCallBackResponse["msg"]="VerifyLogin is error";
            	ObserverGameObject.SendMessage(loginCallBack,LoginCallBackResponse.ToJson());
				return;
			}

			// On success the server's openid and sessionkey replace the values from the native
			// login.
			openid = jsondata["openid"].ToString();
			sessionkey = jsondata["sessionkey"].ToString();

			LoginCallBackResponse["uid"] =jsondata["openid"].ToString();
			LoginCallBackResponse["sessionkey"] =jsondata["sessionkey"].ToString();
			LoginCallBackResponse["code"]="0";
			ObserverGameObject.SendMessage(loginCallBack,LoginCallBackResponse.ToJson());
		}

		public void wwwCallBack(string re){
			LitJson.JsonData jsondata = new LitJson.JsonData ();
			
			// An empty body is what Responder passes on timeout or error, so it is reported as a
			// network failure with code "-1"; a body that fails to parse gets a data-format
			// message.
			if (re == null || re == string.Empty) {
			
				jsondata["code"]="-1";
				jsondata["msg"]="请检测网络后再试";
			}
			else try {
				jsondata = LitJson.JsonMapper.ToObject (re);
			} catch (Exception) {
				jsondata["code"]="-1";
				jsondata["msg"]="数据格式出错";
			}
			
			// Only "Verify" is routed; any other apiName drops the reply.
			if (apiName == "Verify")
			{
				VerifyLogin_t(jsondata);
			}
		}
	}//class
}//namespace




/// <summary>
/// Payment request sent as JSON to the native pay call; fields without a default stay null unless
/// the caller fills them.
/// </summary>
public class StarPayInfo{
	public string cporderid;
	public string price;
	public string fpid;
	public string openid;
	public string productName;
	public string productInfo;
	public string paytype;

	public string userId;
	public string userName;
	public string userLv;
	public string userServerId="0";
	public string userServerName=string.Empty;
	public string userVipLv;
	public string userPartyName;
	public string userSpar;

	public string extra=string.Empty;
	public string sparName="钻石";
	public string property=string.Empty;
    public int isTestServer;
}

/// <summary>
/// Player data for the native submitExtendData call.
/// </summary>
public class StarExtendDataInfo{
	public string type=string.Empty;
	public string userId=string.Empty;
	public string userName="无";
	public string userLv=string.Empty;
	public string userServerId=string.Empty;
	public string userServerName=string.Empty;
	public string userCreateT;
	public string userVipLv="0";
	public string userPartyName="无";
	public int userPartyId;
	public string sparName="无";
	public string gender="无";
	public string profession="无";
	public string partyrolename="无";
	public string friendlist="无";
	public string purchase_price=string.Empty;
	public int power=0;
	public int professionid;
	public int partyroleid;
    public string userSpar;
    public int isTestServer;

	/// <summary>
	/// Values for the type field; static and not const, so they can be reassigned at run time.
	/// </summary>
	public static string Type_CreateRole = "Type_CreateRole";
	public static string Type_EnterGame = "Type_EnterGame";
	public static string Type_LvUp = "Type_LvUp";
	public static string Type_Tutorial = "Type_Tutorial";
	public static string Type_Purchase = "Type_Purchase";
	public static string Type_OpenCharge = "Type_OpenCharge";
}

/// <summary>
/// Values for the type argument of StarSDKLogin, which the native login call receives unchanged.
/// </summary>
public class StarSDKLoginType{
	public const string LoginType_None = "LoginType_None";
	public const string LoginType_GameCenter = "LoginType_GameCenter";
	public const string LoginType_Facebook = "LoginType_Facebook";
	public const string LoginType_Google = "LoginType_Google";
}
/// <summary>
/// One store item from the details reply; setData copies six required keys and returns this so it
/// can be added to a list in one step.
/// </summary>
public class StarSkuDetail{
	public string fpid;
	public string price_info;
	public string price;
	public string productName;
	public string productInfo;
	public string currency;

	public StarSkuDetail setData(LitJson.JsonData data){

            fpid = data["fpid"].ToString();
            price_info = data["price_info"].ToString();
            price = data["price"].ToString();
            productName = data["productName"].ToString();
            productInfo = data["productInfo"].ToString();
            currency = data["currency"].ToString();
            return this;
	}			
}

/// <summary>
/// gardatec  浏览器登录
/// </summary>
namespace com.pelsalio.starsdk
{
	/// <summary>
	/// Username/password account client: it builds User.* URLs on host, runs them through its own
	/// Responder on the SDKConnector, and hands the parsed reply to a callback, keeping the last
	/// call's arguments so a failed reply can be retried.
	/// </summary>
	public class SDK_GARDATEC
	{
		private GameObject ObserverGameObject;	//instantiate
		private SDKConnector sdkconnect;

		private string userNameStr;
		private string passwordStr;
		private string emailStr;

		/// <summary>
		/// Counts automatic retries: one request plus up to three retries, reset to 0 when a reply
		/// is delivered.
		/// </summary>
		private int tryingTimes = 0;
		/// <summary>
		/// Copied when the object is built, so a later change to serverURL does not reach an
		/// existing instance.
		/// </summary>
		protected string host = SDKConnector.serverURL;
		private Action<LitJson.JsonData> callBack;
		private Responder rep =new Responder ();

		private string apiName = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="com.pelsalio.starsdk.SDK_GARDATEC"/> class.
		/// </summary>
		/// <param name="ObserverGameObject">The GameObject that holds the SDKConnector; answers are sent to it.</param>
		public SDK_GARDATEC(GameObject ObserverGameObject)
		{
			this.ObserverGameObject = ObserverGameObject;
			this.sdkconnect = ObserverGameObject.GetComponent<SDKConnector>();
		}

		public void login(string userNameStr, string passwordStr)
		{
			this.userNameStr = userNameStr;
			this.passwordStr = passwordStr;
			// login_t becomes the handler, and apiName "Login" tells wwwCallBack which call to
			// repeat on a retry.
			this.callBack = login_t;
			this.apiName = "Login";
			
			string url = host +  "?api=User.login&username=" + Uri.EscapeDataString(userNameStr) + "&password=" + Uri.EscapeDataString(passwordStr);
			// The password is left out of the log line.
			Debug.Log("SDK_GARDATEC:"+host + "?api=User.login&username=" + userNameStr);
			rep.CallServer(this.sdkconnect,url,wwwCallBack);
		}

		public void login_t(LitJson.JsonData data)
		{
			LitJson.JsonData LoginCallBackResponse=new LitJson.JsonData();
			// On failure msg comes from err if present, otherwise from msg; StarSDKLoginCallBack
			// then forwards code "-1" and that msg to loginCallBack.
			if(((IDictionary)data).Contains("err") || (((IDictionary)data).Contains("code") && (string)data["code"]=="-1"))
			{
				LoginCallBackResponse["code"]="-1";
				LoginCallBackResponse["msg"]=(((IDictionary)data).Contains("err") ? data["err"] : data["msg"]).ToString();
            	ObserverGameObject.SendMessage("StarSDKLoginCallBack",LoginCallBackResponse.ToJson());
				return;
			}

			// Credentials are written to PlayerPrefs only after a successful reply.
			PlayerPrefs.SetString("userNameLogin",userNameStr);
			PlayerPrefs.SetString("passwordLogin",passwordStr);

        	Debug.Log("userNameLogin:"+ userNameStr);

			// StarSDKLoginCallBack receives uid and sessionkey, then checks for an account change,
			// records them and runs VerifyLogin.
			LoginCallBackResponse["uid"] =data["uid"];
			LoginCallBackResponse["sessionkey"] =data["sessionkey"];
			
			LoginCallBackResponse["code"]="0";
            ObserverGameObject.SendMessage("StarSDKLoginCallBack",LoginCallBackResponse.ToJson());
		}

		/// <summary>
		/// Returns null at once; the result arrives later through _callback.
		/// </summary>
		public LitJson.JsonData Register(string userName, string pass, string email, Action<LitJson.JsonData> _callback)
		{
			this.userNameStr = userName;
			this.passwordStr = pass;
			this.emailStr = email;
			this.callBack = _callback;
			this.apiName = "Register";

			string url =  host + "?api=User.register&username=" + Uri.EscapeDataString(userName) + "&password=" + Uri.EscapeDataString(pass) + "&email=" + Uri.EscapeDataString(email);
			rep.CallServer(this.sdkconnect,url,wwwCallBack);
			return null;
		}

		public LitJson.JsonData AddEmail(string userName, string pass, string email, Action<LitJson.JsonData> _callback)
		{
			this.userNameStr = userName;
			this.passwordStr = pass;
			this.emailStr = email;
			this.callBack = _callback;
			this.apiName = "AddEmail";
			string url = host + "?api=User.boundEmail&username=" + Uri.EscapeDataString(userName) + "&password=" + Uri.EscapeDataString(pass) + "&email=" + Uri.EscapeDataString(email);
			rep.CallServer(this.sdkconnect,url,wwwCallBack);
			return null;
		}

		/// <summary>
		/// A retry calls the same method again with the stored arguments, which resets callBack and
		/// apiName to the same values and sends a new request.
		/// </summary>
		public void wwwCallBack(string re){

			bool needRetry = false;
			Debug.Log("wwwCallBack:"+re);
			LitJson.JsonData jsondata = null;

			if (re == null || re == string.Empty) {
			
				jsondata = new LitJson.JsonData ();
				jsondata["code"]="-1";
				jsondata["msg"]="请检测网络后再试";
				needRetry = true;
			}
			else try {
				jsondata = LitJson.JsonMapper.ToObject (re);
			} catch (Exception) {
				jsondata = new LitJson.JsonData ();
				jsondata["code"]="-1";
				jsondata["msg"]="数据格式出错";
				needRetry = true;
			}

			// Only empty or unparsable replies trigger a retry: failures 1 to 3 raise tryingTimes
			// to 1, 2, 3 and resend; a fourth failure finds 3, so the error JSON goes to callBack.
			if (needRetry && tryingTimes < 3) {
			
				tryingTimes ++;
				Debug.Log ("ISDK.Register retry:" + tryingTimes);
				if (apiName == "Login") {
					this.login (userNameStr, passwordStr);
				} else if (apiName == "Register") {
					this.Register (userNameStr, passwordStr, emailStr, callBack);
				} else if (apiName == "AddEmail") {
					AddEmail (userNameStr, passwordStr, emailStr, callBack);
				}
				return;
			}
			
			// Reset before delivery so the next request again gets three retries; a parsed reply
			// with code "-1" is delivered without a retry.
			tryingTimes = 0;
			if (callBack != null)
				callBack (jsondata);
		}


		public void destory(){


		}
	}
}

/// <summary>
/// Device facts read once in the constructor from StarUtil, shared through the deviceInfo instance,
/// which is created on first access.
/// </summary>
public class DeviceInfo{
	public string deviceid;
	public string SystemHardward;
	public string SystemSoftware;
	public string resolution;
	private int CpuCores;
	private long CpuFrequence;
	private long TotalMemory;
	private string CpuModel;
	public string TelcomOper;
	public float screenWidth;
	public float screenHeight;
	public bool isLowDevice;

	private static DeviceInfo _deviceInfo;
	
	public static DeviceInfo deviceInfo{
		get{
			if(_deviceInfo==null)
			{
				_deviceInfo = new DeviceInfo();
			}

			return _deviceInfo;
		}
	}

	/// <summary>
	/// Queried from StarUtil on every read, unlike the fields, which are read once.
	/// </summary>
	public string network
	{
		get{ return com.pelsalio.starutil.StarUtil.GetNetwork();}
	}

	public DeviceInfo()
	{
		deviceid = com.pelsalio.starutil.StarUtil.GetDeviceId();
		SystemHardward = com.pelsalio.starutil.StarUtil.GetSystemHardward();
		SystemSoftware = com.pelsalio.starutil.StarUtil.GetSystemSoftware();
		TelcomOper = com.pelsalio.starutil.StarUtil.GetTelcomOper();
		// Expects "text|W*H", e.g. "A|720*1280" gives resolution "A", width 720, height 1280; a
		// string without '|' or '*' makes the indexing below throw.
		string[] reso = com.pelsalio.starutil.StarUtil.GetResolution().Split('|');
		resolution = reso[0];
		screenWidth = float.Parse(reso[1].Split('*')[0]);
		screenHeight = float.Parse(reso[1].Split('*')[1]);
		long mem = 0;
		isLowDevice = mem < 3800000;
		
		Debug.Log("deviceid:"+deviceid+"\n" +
		          "SystemHardward:"+SystemHardward+"\n" +
		          "SystemSoftware:"+SystemSoftware+"\n" +
		          "resolution:"+resolution+"\n" +
		          "network:"+network+"\n" +
		          "TelcomOper:"+TelcomOper+"\n" +
		          "screenWidth:"+screenWidth+"\n" +
		          "screenHeight:"+screenHeight+"");
	}
}
