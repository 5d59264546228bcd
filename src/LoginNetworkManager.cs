/*
 * Wraps the app's login and account REST calls in static methods that each return a uPromise
 * promise. Every call goes through SendNetReq, which builds a BestHTTP request against
 * ApplicationConfig.ServerEndPoint, adds the token, device id and platform headers, and
 * JSON-serializes the payload. It then turns the response callback into a Deferred that resolves
 * on success and rejects otherwise. Callers chain Then/Fail on that promise, parse the response
 * text with Newtonsoft.Json into the nested data classes, and settle their own Deferred with the
 * result. Login and Register write shared state: the user into ApplicationConfig.ActiveUser and
 * any returned token header into ApplicationConfig.ApplicationToken, which SendNetReq then sends
 * on later calls. Device login takes two steps: CreateDeviceLogin fetches a code, then
 * PollDeviceLogin is called repeatedly until a token arrives.
 */
using SELVEVIK.NetworkManager;
using System.Collections;
using System.Collections.Generic;
using uPromise;
using BestHTTP;
using SELVEVIK;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml;
using System;
using UnityEngine;
using SELVEVIK.Static;

/// <summary>
/// Only TestDeviceLogin and its coroutine need the component instance, for StartCoroutine; every
/// network call here is static.
/// </summary>
public class LoginNetworkManager : MonoBehaviour {

	/// <summary>
	/// Body of Register; with no JsonProperty attributes, the field names are sent as the JSON keys
	/// as written.
	/// </summary>
	public class RegisterData {
		public bool isNewDomain = false;
		public string email = "";
		public string password = "";
		public string firstName = "";
		public string lastName = "";
		public string domain = "";
		public string deviceType = "";
		public string deviceId = "";
	}

	/// <summary>
	/// Body of CreatePendingUser.
	/// </summary>
	public class PendingUserData {
		public string email = "";
		public string password = "";
		public string firstName = "";
		public string lastName = "";
	}

	/// <summary>
	/// Body of VerifyEmail, whose reply is read as a DomainGetRet.
	/// </summary>
	public class VerifyData {
		public string email = "";
		public string verificationCode = "";
	}

	/// <summary>
	/// Body of CheckDomain; domain is serialized as a nested object, and a fresh instance already
	/// holds a Workspace built from an empty string.
	/// </summary>
	public class CheckDomainData {
		public bool isNewDomain = false;
		public SELVEVIK.Data.Workspace domain = new SELVEVIK.Data.Workspace("");
	}

	/// <summary>
	/// Body of GetDomains.
	/// </summary>
	public class DomainGetData {
		public string email;
		public string password;
		// Moved from SELVEVIK.NetworkManager.UserNetworkManager.DomainGetData (037), which is left out: the SDK login sends it.
		public bool isSdk;
	}

	/// <summary>
	/// Body of GetTempTokenByQr; the JsonProperty attributes map the PascalCase fields to camelCase
	/// JSON keys.
	/// </summary>
	public class QrLoginData {

		[JsonProperty("qrToken")]
		public string QrToken;
		[JsonProperty("qrCode")]
		public string QrCode;
		[JsonProperty("isHp")]
		public bool IsHP;
	}

	/// <summary>
	/// Reply of GetTempTokenByQr; a reply that parses still resolves even when only errorMessage is
	/// filled.
	/// </summary>
	public class QrLoginResponseData {

		[JsonProperty("tempToken")]
		public string TempToken;
		[JsonProperty("errorMessage")]
		public string ErrorMessage;
	}
	
	/// <summary>
	/// Reply shape shared by GetDomains and VerifyEmail; the list stays null if the key is absent
	/// from the reply.
	/// </summary>
	public class DomainGetRet {
		public List<DomainGetResponse> domainsDisplayedNames;
	}

	public class DomainGetResponse {
		/// <summary>
		/// Statues is a plain int; with default enum numbering, ACTIVE is 0 and INVITED is 1.
		/// </summary>
		public enum DomainStatus {
			ACTIVE,
			INVITED
		}
		public string Workspace;
		public string WorkspaceDisplayedName;
		public int Statues;
	}

	/// <summary>
	/// Built by Login, which fills every field except allowPending, so that is sent as false.
	/// </summary>
	public class LoginUserData {
		public bool allowPending = false;
		public bool isNewDomain = false;
		public string domain = "";
		public string email = "";
		public string password = "";
		public string deviceType = "";
		public string headsetVersion = "";
	}

	/// <summary>
	/// Entry of AppConfig.iceServerList; one credential and username apply to all of its urls.
	/// </summary>
	[System.Serializable]
	public class IceServerData
	{
		public string credential;
		public string[] urls;
		public string username;
	}

	/// <summary>
	/// Reply of GetAppConfig.
	/// </summary>
	public class AppConfig
	{
		public string minimumVersion;
		public string storeUrl;
		public string loginUrl;
		public string urls;
		public string credential;
		public string username;
		public string fontsUrl;
		public string notificationsAppKey;
		public string SocketServerEndPoint;
		public string guestWorkspace;
		public string guestServerEndPoint;
		/// <summary>
		/// A JSON null for this key is skipped, so the array keeps its current value, null.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public LoginNetworkManager.IceServerData[] iceServerList;
		public string modelConverterLicense;

		/// <summary>
		/// The reply's xmlLicense object lands here; GetAppConfig hands it to ARLicensingManager
		/// when present.
		/// </summary>
		[JsonProperty("xmlLicense", NullValueHandling = NullValueHandling.Ignore)]
		public Dictionary<string, string> ARLicenseAsString;
		public Dictionary<string, DomainChooser.EndPointData> endpoints;
		/// <summary>
		/// Seeds two endpoints, "Default" and "US". Json.NET by default fills an existing
		/// dictionary instead of replacing it, so endpoints from the reply are added to these.
		/// </summary>
		public AppConfig()
        {
			this.endpoints = new Dictionary<string, DomainChooser.EndPointData>();
			endpoints.Add("Default", new DomainChooser.EndPointData() { Name = "Global", Url = "https://api.service.example", SocketUrl = "https://websocket.service.example/socket.io/" });
			endpoints.Add("US", new DomainChooser.EndPointData() { Name = "US Only", Url = "https://us.service.example", SocketUrl = "https://websocket.service.example/socket.io/" });
		}
    }

	/// <summary>
	/// Body of GetAppConfig.
	/// </summary>
	public class AppConfigData{
		public string deviceType;
		public bool isHp;
	}

	[System.Serializable]
	public class ReleaseNotes
	{
		public List<string> notes;
		public string link;
		public bool isCritical;
	}

	/// <summary>
	/// Reply of CheckShouldUpdatePC; one field per installer kind, matching the MSI, ZIP and DMG
	/// cases of GetDownloadUrl.
	/// </summary>
	[System.Serializable]
	public class VersionUpdateData
	{
		public string msi;
		public string zip;
		public string dmg;
		public LoginNetworkManager.ReleaseNotes releaseNotes;
	}

	////Errors Declarations
	private static Dictionary<int, string> respCodeMeanings = new Dictionary<int, string>()
		{
			{ 500, "ERROR"},
			{ 531, "DUPLICATE"},
			{ 532, "NOT_EXISTS"},
			{ 533, "NO_PERMISSION"},
			{ 534, "ILLEGAL_ACTION"},
			{ 413, "PAYLOAD_TOO_LARGE"},
			{ 410, "DOMAIN_EXPIRED"},
			{ 429, "TOO_MANY_REQUESTS"},
			{ 418, "I_M_A_TEAPOT"}
		};

	/// <summary>
	/// Only logs; nothing is shown to the user. Known codes get their name appended, e.g. 531 on
	/// users/login logs "Received error 531 for users/login : DUPLICATE", while an unlisted code
	/// such as 404 gets no suffix.
	/// </summary>
	public static void popError(int respCode, string callPath) {
		string message = String.Format("Received error {0} for {1}", respCode, callPath);
		if (respCodeMeanings.ContainsKey(respCode))
			message = message + " : " + respCodeMeanings[respCode];
		Debug.LogError(message);
	}

	/// <summary>
	/// Shared transport for every call here. The returned promise resolves with the response when
	/// BestHTTP reports IsSuccess and rejects otherwise. Codes listed in suppressErrors are not
	/// logged but still reject.
	/// </summary>
	public static Promise<HTTPResponse> SendNetReq<dataT>(string relPath, dataT data, HTTPMethods method = HTTPMethods.Post, Dictionary<string, string> headers = null, bool delCookies = false, bool sendToken = true, List<int> suppressErrors = null)
	{
		Deferred<HTTPResponse> deferred = new Deferred<HTTPResponse>();
		HTTPRequest request = new HTTPRequest(new Uri($"{ApplicationConfig.ServerEndPoint}/{relPath}"), method, (req, res) =>
			{
				// BestHTTP gives no response when the request fails without a reply, such as a
				// connection error or timeout, so Fail handlers downstream can receive null.
				if (res == null)
				{
					deferred.Reject(res);
					return;
				}

				if (res.IsSuccess)
					deferred.Resolve(res);
				else
				{
					if (suppressErrors == null || !suppressErrors.Contains(res.StatusCode))
						popError(res.StatusCode, relPath);
					deferred.Reject(res);
				}
			});
		// SetHeader replaces any earlier value, while the AddHeader calls below append.
		request.SetHeader("Content-Type", "application/json");

		// The token goes out only when one is stored and sendToken is true; every caller here
		// leaves sendToken true.
		if (!string.IsNullOrEmpty(ApplicationConfig.ApplicationToken) & sendToken)
			request.AddHeader("token",          ApplicationConfig.ApplicationToken);
		
		if (!string.IsNullOrEmpty(ApplicationConfig.DeviceId))
			request.AddHeader("deviceId",       ApplicationConfig.DeviceId);

		request.AddHeader("platform",       NetworkManager.GetOperationSystem());

		// Caller headers are appended after the defaults, so a repeated header name adds a second
		// value instead of replacing the first.
		if (headers != null)
		{
			foreach (KeyValuePair<string, string> h in headers)
			{
				request.AddHeader(h.Key, h.Value);
			}
		}

		var serializedStr = "";
		// A null payload sends no body; the GET callers pass null through SendNetReq<object>.
		if (data != null)
		{
			serializedStr = JsonConvert.SerializeObject(data);
			request.RawData= Encoding.UTF8.GetBytes(serializedStr);
		}

		// Clears both this request's cookies and the global CookieJar before sending, so the call
		// starts with no stored cookies.
		if (delCookies)
		{
			request.Cookies.Clear();
			BestHTTP.Cookies.CookieJar.Clear();
		}

		request.MaxRedirects = 6;

		// Sending is asynchronous; the callback above settles the promise later, after this method
		// has returned it.
		request.Send();

		return deferred.Promise;
	}

	/// <summary>
	/// On success, stores the returned user and any token header as the active session.
	/// </summary>
	public static Promise<HTTPResponse> Register(RegisterData registerUser) {
		Deferred<HTTPResponse> deferred = new Deferred<HTTPResponse>();
		SendNetReq("users/Register", registerUser, delCookies : true)
			.Then((res) => {
				// SendNetReq resolves only on success codes, yet this still rejects any of them
				// other than 200 or 304, e.g. 201.
				if (res.StatusCode != 200 && res.StatusCode != 304)
				{
					switch (res.StatusCode)
					{
						case 410:
							ShowDomainExpiredMessage();
							break;
						case 503:
							break;
					}
					deferred.Reject(res);
					return;
				}
				// The whole body is read as the AppUser, unlike Login, which takes it from a
				// "user" key.
				ApplicationConfig.ActiveUser = JsonConvert.DeserializeObject<SELVEVIK.Data.Users.AppUser>(res.DataAsText);
				var token = NetworkManager.getHeader(res, "token");
				if (!string.IsNullOrEmpty(token))
					ApplicationConfig.ApplicationToken = token;
				deferred.Resolve(res);
			}).Fail((res) => { 
				// A failure without a reply arrives as null, so the cast yields null and no dialog
				// is shown.
				var response = res as HTTPResponse;
				if (response != null && response.StatusCode == 410)
					ShowDomainExpiredMessage();
				deferred.Reject(res); 
			});
		return deferred.Promise;
	}

	public static Promise<HTTPResponse> UpdateUserActivityDate()
	{
		// Path uses ApplicationConfig.ActiveDomain, so it must be set before calling; the PUT has
		// no body.
		return SendNetReq<object>($"users/{ApplicationConfig.ActiveDomain}/update-login-date", null, HTTPMethods.Put);
	}

	/// <summary>
	/// Returns the raw response promise with no parsing.
	/// </summary>
	public static Promise<HTTPResponse> CreatePendingUser(PendingUserData userData) {
		return SendNetReq("users/create-pending-user", userData, delCookies : true);
	}
	
	/// <summary>
	/// Every failure rejects with null, so callers cannot read the status code.
	/// </summary>
	public static Promise<DomainGetRet> VerifyEmail(VerifyData data) {
		Deferred<DomainGetRet> deferred = new Deferred<DomainGetRet>();
		SendNetReq($"users/verify", data, delCookies : false)
			.Then((res) => {
				DomainGetRet Domains = JsonConvert.DeserializeObject<DomainGetRet>(res.DataAsText);

				deferred.Resolve(Domains);
			}).Fail((res) => { 
				deferred.Reject(null); 
			});
		return deferred.Promise;
	}

	public static Promise<HTTPResponse> CheckDomain(CheckDomainData data) {
		return SendNetReq($"users/check-domain", data);
	}

	public static Promise<DomainGetRet> GetDomains(DomainGetData data) {
		Deferred<DomainGetRet> deferred = new Deferred<DomainGetRet>();
		Dictionary<string, string> headers = new Dictionary<string, string>();
		// The build's major version travels as the client-pc-version header.
		headers.Add("client-pc-version", BuildParameters.Instance.MajorVersion);
		SendNetReq("users/get-domains", data, delCookies : true,  headers : headers)
			.Then((res) => {
				DomainGetRet Domains = JsonConvert.DeserializeObject<DomainGetRet>(res.DataAsText);

				deferred.Resolve(Domains);
			}).Fail((res) => { 
				// Forwards the failed response, which is null when there was no reply.
				deferred.Reject(res); 
			});;
		return deferred.Promise;
	}


	/// <summary>
	/// Clears cookies before asking for a temporary token; a reply that fails to parse rejects with
	/// the response.
	/// </summary>
	public static Promise<QrLoginResponseData> GetTempTokenByQr(QrLoginData data) {
		Deferred<QrLoginResponseData> deferred = new Deferred<QrLoginResponseData>();
		SendNetReq($"users/get-temp-token-by-qr", data, delCookies : true)
			.Then((res) => {
				try
				{
					var responseData = JsonConvert.DeserializeObject<QrLoginResponseData>(res.DataAsText);
					deferred.Resolve(responseData);
				}
				catch (Exception exception)
				{
					deferred.Reject(res);
				}

			}).Fail((res) => { 
				deferred.Reject(res); 
			});;
		return deferred.Promise;
	}

	/// <summary>
	/// Sends the credentials for ApplicationConfig.ActiveDomain, so that must be set first.
	/// Resolves true once the user and token are stored, and rejects with the response for any
	/// failure.
	/// </summary>
	public static Promise<bool> Login(string username, string password, bool newDomain = false) {
		var data = new LoginUserData();
		data.email = username;
		data.password = password;
		data.deviceType = ApplicationConfig.getDeviceType();
		data.domain = ApplicationConfig.ActiveDomain;
		data.isNewDomain = newDomain;
		data.headsetVersion = BuildParameters.Instance.MajorVersion;
		Deferred<bool> deferred = new Deferred<bool>();
		SendNetReq($"users/login", data, delCookies : false)
			.Then((res) => {
				if (res == null)
				{
					deferred.Reject(res);
					return;
				}
				if (res.StatusCode != 200 && res.StatusCode != 304)
				{
					switch (res.StatusCode)
					{
						case 410:
							ShowDomainExpiredMessage();
							break;
						case 503:
							break;
					}
					deferred.Reject(res);
					return;
				}

				try{
					// Expects {"user": {..., "Domains": {<ActiveDomain>: {"IsWorkspaceOwner":
					// ...}}}}; a missing key yields a null token whose use throws, which the catch
					// turns into a rejection and an error log.
					var jobject = JObject.Parse(res.DataAsText);
				
				ApplicationConfig.ActiveUser = JsonConvert.DeserializeObject<SELVEVIK.Data.Users.AppUser>(jobject["user"].ToString());
				// E.g. with ActiveDomain "ws1" it reads user.Domains.ws1.IsWorkspaceOwner; a JSON
				// true prints as "True", which Boolean.Parse accepts.
				ApplicationConfig.ActiveUser.IsWorkspaceOwner = Boolean.Parse(jobject["user"]["Domains"][ApplicationConfig.ActiveDomain]["IsWorkspaceOwner"].ToString());
				var token = NetworkManager.getHeader(res, "token");
				if (!string.IsNullOrEmpty(token))
					ApplicationConfig.ApplicationToken = token;
				deferred.Resolve(true);
				}catch (Exception e) {
					deferred.Reject(res);
					Debug.LogError(e);
				}
			}).Fail((res) => { 
				deferred.Reject(res); 
			});;
		return deferred.Promise;
	}

	private static void ShowDomainExpiredMessage()
	{
		// Single OK button whose callback does nothing; the dialog only informs.
		MaterialUI.DialogManager.ShowAlert(
			"It seems that your domain is expired. \r\nIf you want to re-activate it please Contact us at support@vendor.example", 
			() => { 
			},
			"OK",
			"Domain Expired");
	}

	/// <summary>
	/// GET with no body that clears cookies. A parse failure logs and rejects with null, while a
	/// request failure rejects with the response and logs a warning.
	/// </summary>
	public static Promise<DomainConfig> GetDomainConfig(string workspace) {
		Deferred<DomainConfig> deferred = new Deferred<DomainConfig>();
		SendNetReq<object>($"domains/{workspace}/get-domain-config", null, HTTPMethods.Get, delCookies : true)
			.Then((res) => {
				try
				{
					var responseData = JsonConvert.DeserializeObject<DomainConfig>(res.DataAsText);
					deferred.Resolve(responseData);
				}
				catch (Exception exception)
				{
					Debug.LogError(exception);
					deferred.Reject(null);
				}

			}).Fail((res) => { 
				deferred.Reject(res); 
				Debug.LogWarning("Failed to get domain config");
			});
		return deferred.Promise;
	}

	/// <summary>
	/// Clears cookies and, before resolving, passes any license dictionary from the reply to
	/// ARLicensingManager. Every failure rejects with null.
	/// </summary>
	public static Promise<AppConfig> GetAppConfig() {
		Deferred<AppConfig> deferred = new Deferred<AppConfig>();
		AppConfigData reqData = new AppConfigData();
		// The server is told this is an IXVEVO build only for IXVEVO builds that are not beta.
		reqData.isHp = ApplicationConfig.isHPBuild && !ApplicationConfig.isBetaBuild;
		reqData.deviceType = ApplicationConfig.getDeviceType();
		SendNetReq($"get-config", reqData, delCookies : true)
			.Then((res) => {
				try
				{
					var responseData = JsonConvert.DeserializeObject<AppConfig>(res.DataAsText);
					if (responseData.ARLicenseAsString != null)
						ARLicensingManager.Instance.SetLicense(responseData.ARLicenseAsString);
					deferred.Resolve(responseData);
				}
				catch (Exception exception)
				{
					Debug.LogError(exception);
					deferred.Reject(null);
				}

			}).Fail((res) => { 
				deferred.Reject(null); 
			});
		return deferred.Promise;
	}


	/// <summary>
	/// The version is put into the URL path as given; any failure rejects with null.
	/// </summary>
	public static Promise<VersionUpdateData> CheckShouldUpdatePC(string version) {
		Deferred<VersionUpdateData> deferred = new Deferred<VersionUpdateData>();
		SendNetReq<object>($"downloads/frontline-ar/{version}/getVersionForUpdate", null, HTTPMethods.Get)
			.Then((res) => {
				if (res != null && res.IsSuccess)
				{
					var responseData = JsonConvert.DeserializeObject<VersionUpdateData>(res.DataAsText);
					deferred.Resolve(responseData);
				}
				else
				{
					deferred.Reject(null);
				}
			}).Fail((res) => { 
				deferred.Reject(null); 
			});
		return deferred.Promise;
	}
	
	/// <summary>
	/// Maps the installation type to a download endpoint and resolves with the raw response text,
	/// without JSON parsing. A type with no case logs and rejects without sending a request.
	/// </summary>
	public static Promise<string> GetDownloadUrl(NewVersionUpdateScreen.InstallationType installationType) {
		Deferred<string> deferred = new Deferred<string>();
		string func = null;
		switch (installationType)
		{
			case NewVersionUpdateScreen.InstallationType.PC_MSI:
				func = "getLatestAsMsi";
				break;
			case NewVersionUpdateScreen.InstallationType.PC_ZIP:
				func = "getLatestAsZip";
				break;
			case NewVersionUpdateScreen.InstallationType.MAC_DMG:
				func = "getLatestAsDmg";
				break;
		}

		if (func != null)
		{
			SendNetReq<object>($"downloads/frontline-ar/{func}", null, HTTPMethods.Get, delCookies : true)
				.Then((res) => {
					var responseData = res.DataAsText;
					deferred.Resolve(responseData);
				}).Fail((res) => { 
					deferred.Reject(null); 
				});
		}
		else
		{
			Debug.LogError($"No download path for {installationType}");
			deferred.Reject(null);
		}
		return deferred.Promise;
	}

	/// <summary>
	/// ContextMenu adds this to the component's menu in the Unity inspector.
	/// </summary>
	[ContextMenu("test device login")]
	public void TestDeviceLogin()
	{
		CreateDeviceLogin()
			.Then(resCode => {
				Debug.Log("Got device login code " + resCode);
				StartCoroutine(TestDeviceLoginPoll(resCode));
			})
			.Fail(err => {
				Debug.LogError("CreateDeviceLogin failed");
			});
	}
	
	/// <summary>
	/// Polls once a second with at most one request in flight, guarded by isDuringCall. Stops on a
	/// non-empty token or on any rejection; the empty result PollDeviceLogin gives for 533 keeps it
	/// polling.
	/// </summary>
	IEnumerator TestDeviceLoginPoll(string code)
	{
		bool isDuringCall = false;
		bool allDone = false;
		while (!allDone) {
			if (!isDuringCall)
			{
				isDuringCall = true;
				PollDeviceLogin(code)
					.Then(res =>
					{
						if (!string.IsNullOrEmpty(res.token))
						{
							allDone = true;
							Debug.Log($"logged succ workspace {res.workspace}");
						}
					})
					.Fail(err =>
					{
						allDone = true;
					})
					.Finally(() =>
					{
						isDuringCall = false;
					});
			}
			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// Body of CreateDeviceLogin.
	/// </summary>
	class CreateDeviceLoginData
	{
		public string deviceType;
	}
	/// <summary>
	/// Body of PollDeviceLogin, also used to read the code from CreateDeviceLogin's reply.
	/// </summary>
	class PollDeviceLoginData
	{
		public string code;
	}
	public class PollDeviceLoginRes
	{
		public string token;
		public string workspace;
		public string workspaceDisplayName;
		public SELVEVIK.Data.Users.AppUser user;
	}
	
	/// <summary>
	/// Resolves with the code that PollDeviceLogin later exchanges for a token; failures reject
	/// with null.
	/// </summary>
	public static Promise<string> CreateDeviceLogin() {
		Deferred<string> deferred = new Deferred<string>();
		var data = new CreateDeviceLoginData() {deviceType = ApplicationConfig.getDeviceType()};
		SendNetReq($"users/create-device-login", data, delCookies : true)
			.Then((res) => {
				var resData = JsonConvert.DeserializeObject<PollDeviceLoginData>(res.DataAsText);
				deferred.Resolve(resData.code);
			}).Fail((res) => { 
				deferred.Reject(null); 
			});
		return deferred.Promise;
	}
	
	/// <summary>
	/// Positional arguments: POST, no extra headers, cookies cleared on every poll, token sent, and
	/// 533 kept out of the error log.
	/// </summary>
	public static Promise<PollDeviceLoginRes> PollDeviceLogin(string code) {
		Deferred<PollDeviceLoginRes> deferred = new Deferred<PollDeviceLoginRes>();
		var data = new PollDeviceLoginData() {code = code};
		SendNetReq($"users/get-device-token", data, HTTPMethods.Post, null, true, true, new List<int>(){ 533 })
			.Then((res) => {
				var resData = JsonConvert.DeserializeObject<PollDeviceLoginRes>(res.DataAsText);
				deferred.Resolve(resData);
			}).Fail((res) => {
				// A failure without a reply passes null, so reading StatusCode throws and the
				// catch rejects with that exception.
				HTTPResponse response = (HTTPResponse) res;
				try
				{
					if (response.StatusCode == 533)
					{
						/// ~ Means log in is taking longer than expected           
						var emptyRes = new PollDeviceLoginRes();
						// The token stays null, which pollers read as still waiting.
						deferred.Resolve(emptyRes);
					}
					else
					{
						deferred.Reject(null);
					}
				}
				catch (Exception e)
				{
					Console.WriteLine(e);
					deferred.Reject(e);
				}
			});
		return deferred.Promise;
	}
	
	/// <summary>
	/// Asks the server for a guest session: the guest user, the guest workspace and its token. A
	/// failed request or an unreadable reply rejects, and the caller falls back to a local guest.
	/// </summary>
	public static Promise<LoginAsGuestResult> LoginAsGuest() {
		Deferred<LoginAsGuestResult> deferred = new Deferred<LoginAsGuestResult>();
		SendNetReq<object>($"users/login-as-guest", null, delCookies : true)
			.Then((res) => {
				try
				{
					var responseData = JsonConvert.DeserializeObject<LoginAsGuestResult>(res.DataAsText);
					deferred.Resolve(responseData);
				}
				catch (Exception exception)
				{
					Debug.LogError(exception);
					deferred.Reject(res);
				}
			}).Fail((res) => { 
				deferred.Reject(res); 
			});
		return deferred.Promise;
	}
	
	/// <summary>
	/// Setting XmlResolver to null stops the document from resolving external resources. Invalid
	/// input is logged, and an empty document with no root element is returned instead of throwing.
	/// </summary>
	public static XmlDocument ConvertStringToXML(string xmlString) {
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		try
		{
			xmlDocument.LoadXml(xmlString);
		}
		catch (XmlException e)
		{
			Debug.LogError("Invalid XML string: " + e.Message);
		}
		return xmlDocument;
	}

	/// <summary>
	/// Body of GetSSOLogin, which always sets isApp to true.
	/// </summary>
	public class GetSSOData {
		public string email;
		public bool isApp;
	}
	
	public class GetSSOResponse {
		public string url;
	}
	
	/// <summary>
	/// Any failure resolves with an empty response whose url is null, which callers read as no SSO
	/// set up. 533 is kept out of the error log.
	/// </summary>
	public static Promise<GetSSOResponse> GetSSOLogin(string email) {
		Deferred<GetSSOResponse> deferred = new Deferred<GetSSOResponse>();
		var data = new GetSSOData() {email = email, isApp = true};
		SendNetReq($"users/get-sso-login-url", data, HTTPMethods.Post, null, true, true, new List<int>(){ 533 })
			.Then((res) => {
				var resData = JsonConvert.DeserializeObject<GetSSOResponse>(res.DataAsText);
				deferred.Resolve(resData);
			}).Fail((res) => {
				try
				{
					// no sso setup
					deferred.Resolve(new GetSSOResponse());
				}
				catch (Exception e)
				{
					Console.WriteLine(e);
					deferred.Reject(e);
				}
			});
		return deferred.Promise;
	}

	public class GuestLoginData
	{
		public string UserName;
		public string Workspace;
	}

	/// <summary>
	/// Reply shape of LoginAsGuest; Json.NET matches these PascalCase fields to the reply's keys
	/// without regard to case.
	/// </summary>
	public class LoginAsGuestResult
	{
		public SELVEVIK.Data.Users.AppUser GuestUser;
		public string Workspace;
		public string Token;
	}

	/// <summary>
	/// Reply of GetDomainConfig; the flags ending in Off turn features off when true, and theme is
	/// kept as an unparsed JObject.
	/// </summary>
	public struct DomainConfig
	{
		public bool isHP;
		public bool isSitePrepEnabled;
		public string userSpecifiedName;
		public string status;
		//Licences
		public bool isFlowsAndProceduresOff;
		public bool isRemoteSupportOff;
		public bool isPartsCatalogOff;
		public bool isVirtualTrainingRoomOff;
		
		public JObject theme;
	}
}
