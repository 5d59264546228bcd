/*
 * Shows a device login code and logs the app in once that code is approved from another device.
 * InitRemoteLogin, run when the linked scriptable event fires, asks the server for a code, shows
 * it with the device-login address, and starts a coroutine polling every two seconds until a token
 * arrives; the user, token and workspace are then stored and LoginManager performs an auto login.
 * A spoken welcome plays from Start once per run and again on later enables, and disabling stops
 * polling.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.NetworkManager;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using SELVEVIK.Static;

public class RemoteDeviceLogin : MonoBehaviour
{
	public TextMeshProUGUI TextHolder;
	public string ActiveCode = "";

	[SerializeField]
	private ScriptableVariable<Workspace> activeWorkspace;
	
	Coroutine testDeviceLoginPollCoroutine;
	/// <summary>
	/// Static, so it stays set across instances and scene loads for the rest of the run.
	/// </summary>
	public static bool WasTutorialSaid = false;

	[SerializeField]
	private Frontline.ScriptableData.Events.ScriptableEventListener initDeviceLoginEvent;

	private IEnumerator Start()
    {
        // After two seconds, nothing is spoken if a user is already logged in.
        yield return new WaitForSeconds(2f);

        if (ApplicationConfig.IsLoggedIn)
			yield break;


		if (WasTutorialSaid == false)
		{
			yield return WelcomeMessage(0f);
			WasTutorialSaid = true;
		}

	}

	private void SayWelcomeMessage()
	{
        StartCoroutine(WelcomeMessage(3f));
	}

	private IEnumerator WelcomeMessage(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		var showCodeMessage = true;

		var text = $"Welcome to Nimbus io , In order to login , Navigate to the URL displayed below{(showCodeMessage ? ", Or, scan your personal login QR code." : ".")}";
		
		SystemAudioManager.Instance.SayText(text);
	}


	public void OnDisable()
	{
		initDeviceLoginEvent -= InitRemoteLogin;
		CancelLogin();
	}
	public void OnEnable()
	{
		initDeviceLoginEvent += InitRemoteLogin;
		// OnEnable runs before Start, so the first enable stays silent and Start speaks; only
		// later enables repeat the message after three seconds.
		if (WasTutorialSaid)
			SayWelcomeMessage();
	}

	private void InitRemoteLogin(string a)
	{
		InitRemoteLogin();
	}
    private IEnumerator DelayInit()
    {
        yield return new WaitForEndOfFrame();
        InitRemoteLogin();
    }

    public void CancelLogin()
	{
		if (testDeviceLoginPollCoroutine != null)
			StopCoroutine(testDeviceLoginPollCoroutine);
	}

	public string GetServerEndpoint()
	{
		return ApplicationConfig.ServerEndPoint.ToLower().Replace("https://", "").Replace("api.", "").Replace("http://", "").Replace("hp-", "");
	}

	public void InitRemoteLogin()
	{
		LoginNetworkManager.CreateDeviceLogin()
			.Then(
				resCode =>
				{
					var serverEndpoint = GetServerEndpoint();
					var txt = $"<size=-5>Using other device, please navigate to :</size>\n<b><size=+0>device-login.{serverEndpoint}</size></b>\n<size=-5>and enter the code below :</size>\n<b><size=+5>{resCode}</size></b>\n\n<size=-5>OR</size> \n <size=-5>Scan your personal login QR code.</size>";
					TextHolder.text = txt;
					
					Debug.Log("Got device login code " + resCode);
					testDeviceLoginPollCoroutine = StartCoroutine(TestDeviceLoginPoll(resCode));
				}
			)
			.Fail(
				err =>
				{
					// On failure the reachability check picks the message; only when the device
					// has no network does it retry InitRemoteLogin after five more seconds.
					StartCoroutine(CheckInternetConnection(
						(isConnected) =>
						{
							if (isConnected)
							{
								// internet ok, connection lost
								TextHolder.text = "Service cannot be reached, Please verify Internet connection or contact support, Error code 400";
							}
							else
							{
								// no internet
								TextHolder.text = "Service cannot be reached , Please verify Internet connection, Error code 401";
							}
						}
					));

					Debug.LogError("CreateDeviceLogin failed");
				}
			);

	}

	private IEnumerator CheckInternetConnection(Action<bool> action)
	{
		yield return new WaitForSeconds(1);
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.Log("Error");
			action(false);
			yield return new WaitForSeconds(5);
			InitRemoteLogin();
		}
		else
		{
			Debug.Log("Success");
			action(true);
		}
	}

	public void OpenWebview()
	{
		var env = (ApplicationConfig.IsDev() ? ".dev" : "");
		Application.OpenURL($"https://IXVEVO-device-login{env}.remote-portal.example?device-code={ActiveCode}");
	}

	IEnumerator TestDeviceLoginPoll(string code)
	{
		Debug.Log("Started TestDeviceLoginPoll" + code);
		int FailedAttempts = 0;
		bool isDuringCall = false;
		bool allDone = false;
		while (allDone == false)
		{
			// isDuringCall keeps at most one poll request in flight; the loop still wakes every
			// two seconds but sends nothing until the last call finishes.
			if (!isDuringCall)
			{
				isDuringCall = true;
				LoginNetworkManager.PollDeviceLogin(code)
					.Then(res =>
					{
						// An empty token means the code is not approved yet, so polling goes on;
						// failed requests are only counted for the log.
						if (!string.IsNullOrEmpty(res.token))
						{
							allDone = true;
							Debug.Log($"logged succ workspace {res.workspace}");
							ApplicationConfig.ActiveUser = res.user;
							ApplicationConfig.ApplicationToken = res.token;
							ApplicationConfig.ActiveDomain = res.workspace;
							activeWorkspace.Value = new Workspace(res.workspace, res.workspaceDisplayName);
							LoginManager.Instance.IsRemoteLogin = true;
							LoginManager.Instance.storeLoginDetails();

							// The loop sees allDone on its next wake and ends; the login details
							// are already stored before the half-second delayed auto login.
							StartCoroutine(DoAutoLogin());
						}
						else
						{
							Debug.Log("Got res");
						}
					})
					.Fail(err =>
					{
						Debug.Log($"Failed Attempts{++FailedAttempts}");
					})
					.Finally(() =>
					{
						isDuringCall = false;
					});
			}
			yield return new WaitForSeconds(2);
		}


	}



	public IEnumerator DoAutoLogin()
	{
		yield return new WaitForSeconds(0.5f);
		LoginManager.Instance.autoLogin();
	}






}
