/*
 * Wraps the notification REST routes of the active domain in static promise-returning calls, all
 * sent through LoginNetworkManager.SendNetReq. The read-state and delete calls resolve with
 * whether the HTTP response succeeded and reject with false when the request itself fails. The
 * call-notification methods share SendCallNotification, which posts the active user's name, the
 * receiver id and a device flag, and returns the raw response promise. GetAll parses a successful
 * response body into a list of notifications.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using UnityEngine;
using SELVEVIK.Data;
using Newtonsoft.Json;
using uPromise;
using SELVEVIK.Static;

public class NotificationsNetworkManager : MonoBehaviour
{
	/// <summary>
	/// Request body for the read-state routes; its field records unread, so it carries the inverse
	/// of the caller's flag.
	/// </summary>
	private class NtfReadMsgCont
	{
		public bool isUnread;
	}

	public class CallNotificationData
	{
		public string caller;
		public string receiverId;
		public bool isDeviceCall;

		public CallNotificationData(string caller, string receiverId, bool isDeviceCall)
		{
			this.caller = caller;
			this.receiverId = receiverId;
			this.isDeviceCall = isDeviceCall;
		}

		public CallNotificationData()
		{
		}
	}

	public static Promise<bool> SetRead(string ntfID, bool isRead)
	{
		Deferred<bool> defer = new Deferred<bool>();

		// Example: SetRead(id, true) sends isUnread false.
		NtfReadMsgCont msg = new NtfReadMsgCont
		{
			isUnread = !isRead
		};
		// The domain comes before the notification id in the route:
		// notifications/{domain}/{id}/UpdateUnread.
		LoginNetworkManager.SendNetReq<NtfReadMsgCont>("notifications/" + ApplicationConfig.ActiveDomain + "/" + ntfID + "/UpdateUnread", msg, HTTPMethods.Put).Then(delegate (HTTPResponse res) {
			defer.Resolve(res.IsSuccess);
		}).Fail(delegate (object res) {
			defer.Reject(false);
		});

		return defer.Promise;
	}
	public static Promise<bool> SetAllRead(bool isRead)
	{
		Deferred<bool> defer = new Deferred<bool>();

		NtfReadMsgCont msg = new NtfReadMsgCont
		{
			isUnread = !isRead
		};
		LoginNetworkManager.SendNetReq<NtfReadMsgCont>("notifications/" + ApplicationConfig.ActiveDomain + "/UpdateUnreadAll", msg, HTTPMethods.Put).Then(delegate (HTTPResponse res) {
			defer.Resolve(res.IsSuccess);
		}).Fail(delegate (object res) {
			defer.Reject(false);
		});

		return defer.Promise;
	}
	public static Promise<bool> Delete(string ntfID)
	{
		Deferred<bool> defer = new Deferred<bool>();


		// The body is null, so the type argument only fills the generic signature.
		LoginNetworkManager.SendNetReq<UnityEngine.Object>("notifications/" + ApplicationConfig.ActiveDomain + "/" + ntfID, null, HTTPMethods.Delete).Then(delegate (HTTPResponse res) {
			defer.Resolve(res.IsSuccess);
		}).Fail(delegate (object res) {
			defer.Reject(false);
		});

		return defer.Promise;
	}
	public static Promise<bool> DeleteAll()
	{
		Deferred<bool> defer = new Deferred<bool>();


		// Same pattern as Delete, sent to the domain-wide route instead of a single id.
		LoginNetworkManager.SendNetReq<UnityEngine.Object>("notifications/" + ApplicationConfig.ActiveDomain + "/AllDomain", null, HTTPMethods.Delete).Then(delegate (HTTPResponse res) {
			defer.Resolve(res.IsSuccess);
		}).Fail(delegate (object res) {
			defer.Reject(false);
		});

		return defer.Promise;
	}
	/// <summary>
	/// Tells the user (or device, with isDeviceCall) at address that the active user's call was
	/// missed. Rejects with the response (null when none came).
	/// </summary>
	public static Promise<HTTPResponse> SendMissedCallNotification(string address, bool isDeviceCall)
	{
		return SendCallNotification("SendMissedCallNotification", address, isDeviceCall);
	}

	/// <summary>
	/// Tells the user with userId that the active user is calling.
	/// </summary>
	public static Promise<HTTPResponse> SendUserCallNotification(string userId)
	{
		// User and device calls share this route and differ only in the isDeviceCall flag.
		return SendCallNotification("SendCallNotification", userId, false);
	}

	/// <summary>
	/// Tells the device with deviceNumber that the active user is calling.
	/// </summary>
	public static Promise<HTTPResponse> SendDeviceCallNotification(string deviceNumber)
	{
		return SendCallNotification("SendCallNotification", deviceNumber, true);
	}

	private static Promise<HTTPResponse> SendCallNotification(string route, string receiverId, bool isDeviceCall)
	{
		// The receiver id holds either a user id or a device number; isDeviceCall tells the server
		// which one.
		CallNotificationData msg = new CallNotificationData(ApplicationConfig.ActiveUser.GetFullNameOrGuest(), receiverId, isDeviceCall);
		return LoginNetworkManager.SendNetReq<CallNotificationData>("notifications/" + ApplicationConfig.ActiveDomain + "/" + route, msg, HTTPMethods.Post);
	}

	public static Promise<List<NotificationData>> GetAll()
	{
		Deferred<List<NotificationData>> defer = new Deferred<List<NotificationData>>();

		LoginNetworkManager.SendNetReq<UnityEngine.Object>("notifications/" + ApplicationConfig.ActiveDomain + "/GetAllDomainNotifications", null, HTTPMethods.Get).Then(delegate (HTTPResponse res) {
			if (res.IsSuccess)
			{
				List<NotificationData> p = JsonConvert.DeserializeObject<List<NotificationData>>(res.DataAsText);

				defer.Resolve(p);
				return;
			}
			// An unsuccessful status resolves with null, not a reject, so callers must check for a
			// null list.
			defer.Resolve(null);
		}).Fail(delegate (object res) {
			defer.Reject(false);
		});

		return defer.Promise;
	}
}
