/*
 * Keeps a log record of the current remote-support call and pushes it to the server after each
 * change. A session starts on call start once a room identifier exists, gains joining device IDs
 * and newly viewed procedures, and on call end gets its end time, is sent once more and dropped.
 * Fusion menu events lift this panel above its parent canvas groups.
 */
using SELVEVIK;
using SELVEVIK.Data;
using Debug = UnityEngine.Debug;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.Static;

public class SupportSessionsManager : MonoBehaviour
{
	private SupportSessionInfo activeSession;

	private Panel panel;
	private CanvasGroup canvasGroup;

	[Header("Scriptable Variables")]
	[SerializeField] ScriptableVariable<bool> isProcedureOpen;
	[SerializeField] ScriptableVariable<Procedure> activeProcedure;

	public void CreateSession()
	{
		if (RemoteConnectionManager.Instance.ActiveCallRoom != null &&
			!string.IsNullOrEmpty(RemoteConnectionManager.Instance.ActiveCallRoom.RoomIdentifier))
		{
			// A leftover session is closed and sent first, so its end time is recorded before it
			// is replaced.
			if (this.activeSession != null)
			{
				Debug.LogError("A new remote support session log was started before the previous was ended");
				this.EndSession();
			}
			Debug.Log("Create new remote support log session");
			this.activeSession = new SupportSessionInfo();

			this.activeSession.User = ApplicationConfig.ActiveUser.id;
			this.activeSession.DeviceType = SELVEVIK.Static.ApplicationConfig.GetSessionDeviceType();

			this.activeSession.RoomIdentifier = RemoteConnectionManager.Instance.ActiveCallRoom.RoomIdentifier;
			this.ReportOnGoingData();
		} else
		{
			Debug.LogWarning("CreateSession: RoomIdentifier not set yet");
		}
	}

	/// <summary>
	/// Quitting during a call still sends an end time.
	/// </summary>
	private void OnApplicationQuit()
	{
		if (this.activeSession != null)
		{
			this.EndSession();
		}
	}

	public void EndSession()
	{
		try
		{
			if (this.activeSession == null)
			{
				Debug.LogError("EndSession: No active session");
				return;
			}
			this.activeSession.EndTimeStamp = System.DateTime.UtcNow;

			SendSessionToServer();

			this.activeSession = null;
		} catch (System.Exception err)
		{
			Debug.LogError(err);
		}
	}

	public void ReportOnGoingData()
	{
		// Only gates the call: ReportProcedureEvent records activeProcedure.Value, not
		// ApplicationConfig.ActiveProcedure, and ignores identifiers already listed.
		if (ApplicationConfig.ActiveProcedure != null &&
			!string.IsNullOrEmpty(ApplicationConfig.ActiveProcedure.ProcedureIdentifier))
		{
			this.ReportProcedureEvent(true, false);
		}
		if (SELVEVIK.Static.ApplicationConfig.ActiveProcedure != null &&
			!string.IsNullOrEmpty(SELVEVIK.Static.ApplicationConfig.ActiveProcedure.ProcedureIdentifier))
		{
			this.ReportProcedureEvent(true, false);
		}
		// Sends even when nothing was added, so a new session is sent once.
		this.SendSessionToServer();
	}

	public void ReportRecordingEvent(bool isStarted)
	{
		this.ReportRecordingEvent(isStarted, sendToServer: true);
	}


	public void ReportRecordingEvent(bool isStarted, bool sendToServer)
	{
	}

	public void ReportProcedure(bool isStarted)
	{
		this.ReportProcedureEvent(isStarted, sendToServer: true);
	}

	public void ReportProcedureEvent(bool isStarted, bool sendToServer = true)
	{
		// Closing a procedure (isStarted false) records nothing; each identifier is stored and
		// sent only the first time.
		if(activeSession != null && isStarted && activeProcedure.Value != null)
		{
			if (!activeSession.ProceduresViewed.Contains(activeProcedure.Value.ProcedureIdentifier))
			{
				this.activeSession.ProceduresViewed.Add(activeProcedure.Value.ProcedureIdentifier);
				this.SendSessionToServer();
			}
		}
	}

	/// <summary>
	/// Naming sendToServer selects the four-parameter overload; passing isGuest third would call
	/// this method again.
	/// </summary>
	public void ReportUserEvent(string DeviceID, bool isJoined, bool isGuest)
	{
		this.ReportUserEvent(DeviceID, isJoined, sendToServer: true, isGuest);
	}

	public void ReportUserEvent(string DeviceID, bool isJoined, bool sendToServer = true, bool isGuest = false)
	{
		if (this.activeSession != null)
		{
			// Leaves are not recorded; only first-time joins trigger a send.
			if (isJoined)
			{
				if (this.activeSession.AddUser(DeviceID, isGuest))
				{
					this.SendSessionToServer();
				}
			}
		}
	}

	#region unity functions




	private void Awake()
	{
		// Either may stay null; the Fusion open and close handlers dereference them, so this
		// object needs both components.
		TryGetComponent<Panel>(out panel);
		TryGetComponent<CanvasGroup>(out canvasGroup);
	}

	void Start()
	{
		RemoteConnectionManager.Instance.OnCallStarted.AddListener(CreateSession);
		RemoteConnectionManager.Instance.OnCallEndedEvent.AddListener(EndSession);

		// The method group binds to whichever ReportUserEvent overload matches the event's
		// delegate type.
		SupportARManager.OnUserEvent += ReportUserEvent;
		isProcedureOpen.OnValueChanged += ReportProcedure;

		RemoteConnectionInterface.openRemoteSupportMenu += OpenRemoteSupportFromFusion;
		RemoteConnectionInterface.closeRemoteSupportMenu += CloseRemoteSupportFromFusion;
	}

	private void OnDestroy()
	{
		if (RemoteConnectionManager.HasInstance)
		{
			RemoteConnectionManager.Instance?.OnCallStarted.RemoveListener(CreateSession);
			RemoteConnectionManager.Instance?.OnCallEndedEvent.RemoveListener(EndSession);
		}

		SupportARManager.OnUserEvent -= ReportUserEvent;
		isProcedureOpen.OnValueChanged -= ReportProcedure;

		RemoteConnectionInterface.openRemoteSupportMenu -= OpenRemoteSupportFromFusion;
		RemoteConnectionInterface.closeRemoteSupportMenu -= CloseRemoteSupportFromFusion;
	}

	#endregion

	#region Helper Functions

	private void SendSessionToServer()
	{
		if (this.activeSession != null &&
			!string.IsNullOrEmpty(this.activeSession.SupportSessionId) &&
			!string.IsNullOrEmpty(this.activeSession.RoomIdentifier))
		{
			// Success is only logged; a failed send is not retried here.
			ProcedureSessionSessionNetworkManager.UpdateSupportSession(activeSession).Then(res =>
			{
				Debug.Log("Session info sent");
			}).Fail(err =>
			{
			});
		} else
		{
			Debug.LogWarning("activeSession not set");
		}
	}
	#endregion

	void OpenRemoteSupportFromFusion()
	{
		// ignoreParentGroups makes this group skip parent CanvasGroup alpha, interactable and
		// blocksRaycasts, so the panel shows even under a hidden parent.
		canvasGroup.ignoreParentGroups = true;
		panel.OpenPanel();
	}

	void CloseRemoteSupportFromFusion()
	{
		// Only the flag is reset; the panel itself stays open.
		canvasGroup.ignoreParentGroups = false;
	}
}
