using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using ValdeFen.GameBoost.MiniJSON;

namespace ValdeFen.GameBoost
{
	public class GameBoostCallbackHandler : MonoBehaviour, IGameBoostCallbackHandler
	{
		/// <summary>
		/// Call this once per frame to process callbacks from the native code.
		/// </summary>
		public void Update()
		{
			// return immediately on unsupported platforms
			if (!GameBoostPlugin.PlatformSupported) return;
			
			while (true)
			{
				string response =
					Marshal.PtrToStringAnsi(NativeMethodsHelper.Instance.GameBoost_Unity_GetMessage());

				if (response.Length == 0) break;

				int index = response.IndexOf(':');
				if (index != -1)
				{
					string method = response.Substring(0, index);
					string param = response.Substring(index + 1);

					System.Reflection.MethodInfo m = myType.GetMethod(method, types);
					if (m != null)
					{
						myObjects[0] = param;
						m.Invoke(this, myObjects);
					}
					else
					{
						// log the error, but keep processing calls
						Debug.LogError("Cannot find callback method: " + method, this);
					}
				}
				else
				{
					// log the error, but keep processing calls
					Debug.LogError("Malformed callback information: " + response, this);
				}
			}
		}

		void LogToConsole(string msg)
		{
			Debug.Log(msg, this);
		}

		public struct VaultInventoryValue
		{
			public string key { get; set; }
			public string valueString { get; set; }
			public long? valueLong { get; set; }
			public int version { get; set; }
			public long? min { get; set; }
			public long? max { get; set; }
		}

		#region Callback Event Handler Types

		/// <summary>
		/// Use this method signature on your InGameMessagingMessageClosing callbacks.
		/// </summary>
		public delegate void InGameMessagingMessageClosingHandler();

		/// <summary>
		/// Use this method signature on your PRSAuthSuccess callbacks.
		/// </summary>
		/// <param name="prsPlayerId">The PRS player ID.</param>
		/// <param name="prsAuthToken">The PRS auth header.</param>
		public delegate void PRSAuthSuccessHandler(long prsPlayerId, string prsAuthToken);

		/// <summary>
		/// Use this method signature on your error callbacks.
		/// </summary>
		/// <param name="fromNetwork">True if the response was received from the network, false if no network was attempted.</param>
		/// <param name="resultCode">Less than 0 is a local error, 0 or greater is an HTTP status code.</param>
		public delegate void ErrorHandler(bool fromNetwork, int resultCode);

		/// <summary>
		/// Use this method signature on your SecureConfigsFound callbacks.
		/// </summary>
		/// <param name="fromNetwork">True if the response was received from the network, false if no network was attempted.</param>
		/// <param name="values">The secure configurations.</param>
		public delegate void SecureConfigsFoundHandler(bool fromNetwork, Dictionary<string, string> values);

		/// <summary>
		/// Use this method signature on your AppVersionFound callbacks.
		/// </summary>
		/// <param name="fromNetwork">True if the response was received from the network, false if no network was attempted.</param>
		/// <param name="installedVersion">The app version that is installed on this device.</param>
		/// <param name="bestVersion">The most recent version of the game available.</param>
		/// <param name="updateURL">The URL from which the best version of the game can be downloaded.</param>
		/// <param name="message">
		/// A message which indicates the appartus to use to destribute this game.
		/// The following values are possible:
		/// • "AMAZON" for Amazon Appstore
		/// • "APPLE" for Apple App Store
		/// • "GOOGLE" for Google Play
		/// • #{message} for custom message
		/// </param>
		public delegate void AppVersionFoundHandler(bool fromNetwork, string installedVersion,
			string bestVersion, string updateURL, string message);


		/// <summary>
		/// Use this method signature on your VaultInventoryUpdated callbacks.
		/// </summary>
		/// <param name="fromNetwork">True if the response was received from the network, false if no network was attempted.</param>
		/// <param name="values">Inventory items created or modified since last call to getInventory.</param>
		public delegate void VaultInventoryUpdatedHandler(
			bool fromNetwork, VaultInventoryValue[] values);

		/// <summary>
		/// Use this method signature on your VaultBlobKeylistRetrieved callbacks.
		/// </summary>
		/// <param name="keys">Names of the blobs.</param>
		public delegate void VaultBlobKeysRetrievedHandler(string[] keys);

		/// <summary>
		/// Use this method signature on your VaultBlobRetrieved callbacks.
		/// </summary>
		/// <param name="key">Name of the retrieved blob.</param>
		/// <param name="val">Value of the retrieved blob.</param>
		/// <param name="version">Version of the retrieved blob.</param>
		public delegate void VaultBlobRetrievedHandler(string key, string val, int version);

		/// <summary>
		/// Use this method signature on your VaultBlobSet callbacks.
		/// </summary>
		/// <param name="key">Name of the blob that was set.</param>
		public delegate void VaultBlobSetHandler(string key);

		/// <summary>
		/// Use this method signature on your PushNotificationReceived callbacks.
		/// <param name="notificationId">Unique identifier for this push notification.</param>
		/// <param name="title">The title of the notification.</param>
		/// <param name="message">The message of the notification.</param>
		/// <param name="callbackData">The callback data of the notification.</param>
		/// <param name="notificationJSON">The JSON that made up this notification.</param>
		public delegate void PushNotificationReceivedHandler(
			string notificationId, string title, string message, string callbackData, string notificationJSON);

		/// <summary>
		/// Use this method signature on your LocalNotificationReceived callbacks.
		/// <param name="documentName">Name of the document from which the notification was created.</param>
		/// <param name="notificationJSON">JSON data of the notification.</param>
		/// </summary>
		public delegate void LocalNotificationReceivedHandler(
			string documentName, string notificationJSON);

		/// <summary>
		/// Use this method signature on your AdvertisingIDFound callbacks.
		/// </summary>
		/// <param name="advertisingID">The advertising ID for this device.</param>
		public delegate void AdvertisingIDFoundHandler(
			string advertisingID);

		/// <summary>
		/// Use this method signature on your PushRegistrationIDObtained callbacks.
		/// </summary>
		/// <param name="pushRegistrationID">The push registration ID for this device.</param>
		public delegate void PushRegistrationIDObtainedHandler(string pushRegistrationID);

		/// <summary>
		/// Use this method signature on your VaultIapReceiptRedemption callbacks.
		/// </summary>
		public delegate void VaultIapReceiptRedemptionHandler();

		#endregion Callback Event Handler Types

		#region Callback Events

		#region Common Callbacks

		public event InGameMessagingMessageClosingHandler InGameMessagingMessageClosingEvent
		{
			add { InGameMessagingMessageClosingDelegate += value; }
			remove { InGameMessagingMessageClosingDelegate -= value; }
		}
		private InGameMessagingMessageClosingHandler InGameMessagingMessageClosingDelegate;

		public event PRSAuthSuccessHandler PRSAuthSuccessEvent
		{
			add { PRSAuthSuccessDelegate += value; }
			remove { PRSAuthSuccessDelegate -= value; }
		}
		private PRSAuthSuccessHandler PRSAuthSuccessDelegate;

		public event ErrorHandler PRSAuthErrorEvent
		{
			add { PRSAuthErrorDelegate += value; }
			remove { PRSAuthErrorDelegate -= value; }
		}
		private ErrorHandler PRSAuthErrorDelegate;

		#endregion Common Callbacks

		#region Secure Config Callbacks

		public event SecureConfigsFoundHandler SecureConfigsFoundEvent
		{
			add { SecureConfigsFoundDelegate += value; }
			remove { SecureConfigsFoundDelegate -= value; }
		}
		private SecureConfigsFoundHandler SecureConfigsFoundDelegate;

		public event ErrorHandler SecureConfigErrorEvent
		{
			add { SecureConfigErrorDelegate += value; }
			remove { SecureConfigErrorDelegate -= value; }
		}
		private ErrorHandler SecureConfigErrorDelegate;

		#endregion Secure Config Callbacks

		#region App Version Callbacks

		public event AppVersionFoundHandler AppVersionFoundEvent
		{
			add { AppVersionFoundDelegate += value; }
			remove { AppVersionFoundDelegate -= value; }
		}
		private AppVersionFoundHandler AppVersionFoundDelegate;

		public event ErrorHandler AppVersionErrorEvent
		{
			add { AppVersionErrorDelegate += value; }
			remove { AppVersionErrorDelegate -= value; }
		}
		private ErrorHandler AppVersionErrorDelegate;

		#endregion App Version Callbacks

		#region Vault Callbacks

		public event VaultInventoryUpdatedHandler VaultInventoryUpdatedEvent
		{
			add { VaultInventoryUpdatedDelegate += value; }
			remove { VaultInventoryUpdatedDelegate -= value; }
		}
		private VaultInventoryUpdatedHandler VaultInventoryUpdatedDelegate;

		public event ErrorHandler VaultGetInventoryErrorEvent
		{
			add { VaultGetInventoryErrorDelegate += value; }
			remove { VaultGetInventoryErrorDelegate -= value; }
		}
		private ErrorHandler VaultGetInventoryErrorDelegate;

		public event ErrorHandler VaultModifyInventoryErrorEvent
		{
			add { VaultModifyInventoryErrorDelegate += value; }
			remove { VaultModifyInventoryErrorDelegate -= value; }
		}
		private ErrorHandler VaultModifyInventoryErrorDelegate;

		public event VaultBlobKeysRetrievedHandler VaultBlobKeysRetrievedEvent
		{
			add { VaultBlobKeysRetrievedDelegate += value; }
			remove { VaultBlobKeysRetrievedDelegate -= value; }
		}
		private VaultBlobKeysRetrievedHandler VaultBlobKeysRetrievedDelegate;

		public event ErrorHandler GetVaultBlobKeysErrorEvent
		{
			add { GetVaultBlobKeysErrorDelegate += value; }
			remove { GetVaultBlobKeysErrorDelegate -= value; }
		}
		private ErrorHandler GetVaultBlobKeysErrorDelegate;

		public event VaultBlobRetrievedHandler VaultBlobRetrievedEvent
		{
			add { VaultBlobRetrievedDelegate += value; }
			remove { VaultBlobRetrievedDelegate -= value; }
		}
		private VaultBlobRetrievedHandler VaultBlobRetrievedDelegate;

		public event ErrorHandler GetVaultBlobErrorEvent
		{
			add { GetVaultBlobErrorDelegate += value; }
			remove { GetVaultBlobErrorDelegate -= value; }
		}
		private ErrorHandler GetVaultBlobErrorDelegate;

		public event VaultBlobSetHandler VaultBlobSetEvent
		{
			add { VaultBlobSetDelegate += value; }
			remove { VaultBlobSetDelegate -= value; }
		}
		private VaultBlobSetHandler VaultBlobSetDelegate;

		public event ErrorHandler SetVaultBlobErrorEvent
		{
			add { SetVaultBlobErrorDelegate += value; }
			remove { SetVaultBlobErrorDelegate -= value; }
		}
		private ErrorHandler SetVaultBlobErrorDelegate;

		#endregion Vault Callbacks

		#region Push Notifications Callbacks

		public event PushNotificationReceivedHandler PushNotificationReceivedEvent
		{
			add { PushNotificationReceivedDelegate += value; }
			remove { PushNotificationReceivedDelegate -= value; }
		}
		private PushNotificationReceivedHandler PushNotificationReceivedDelegate;

		public event LocalNotificationReceivedHandler LocalNotificationReceivedEvent
		{
			add { LocalNotificationReceivedDelegate += value; }
			remove { LocalNotificationReceivedDelegate -= value; }
		}
		private LocalNotificationReceivedHandler LocalNotificationReceivedDelegate;

		#endregion Push Notifications Callbacks

		#region Misc Callbacks

		public event AdvertisingIDFoundHandler AdvertisingIDFoundEvent
		{
			add { AdvertisingIDFoundDelegate += value; }
			remove { AdvertisingIDFoundDelegate -= value; }
		}
		private AdvertisingIDFoundHandler AdvertisingIDFoundDelegate;

		public event PushRegistrationIDObtainedHandler PushRegistrationIDObtainedEvent
		{
			add { PushRegistrationIDObtainedDelegate += value; }
			remove { PushRegistrationIDObtainedDelegate -= value; }
		}
		private PushRegistrationIDObtainedHandler PushRegistrationIDObtainedDelegate;

		#endregion Misc Callbacks

		#region Vault IAP Callbacks

		public event VaultIapReceiptRedemptionHandler VaultIapReceiptRedemptionEvent
		{
			add { VaultIapReceiptRedemptionDelegate += value; }
			remove { VaultIapReceiptRedemptionDelegate -= value; }
		}
		private VaultIapReceiptRedemptionHandler VaultIapReceiptRedemptionDelegate;


		public event ErrorHandler VaultIapReceiptErrorEvent
		{
			add { VaultIapReceiptErrorDelegate += value; }
			remove { VaultIapReceiptErrorDelegate -= value; }
		}
		private ErrorHandler VaultIapReceiptErrorDelegate;

		#endregion Vault IAP Callbacks

		#endregion Callback Events

		#region Callback Methods

		public void OnNativeLog(string jsonStr)
		{
			var data = (Dictionary<string, object>)Json.Deserialize(jsonStr);
			var text = (string)data["text"];
			var priority = (int)(long)data["priority"];

			switch (priority)
			{
				case 1: // CPLog::Level::Error
				default:
					Debug.LogError(text, this);
					break;
				case 4: // CPLog::Level::Warn
				case 5:
					Debug.LogWarning(text, this);
					break;
				case 6: // CPLog::Level::Info
				case 7:
				case 8: // CPLog::Level::Trace
					Debug.Log(text, this);
					break;
			}
		}

		public void MarshalError(string functionName, string jsonStr, ErrorHandler errorHandler)
		{
			LogToConsole(functionName + " called: " + jsonStr);

			if (errorHandler != null)
			{
				Dictionary<string, object> errorData = (Dictionary<string, object>)Json.Deserialize(jsonStr);
				bool fromNetwork = ((long)errorData["fromNetwork"] != 0);
				int resultCode = (int)(long)errorData["resultCode"];

				errorHandler(fromNetwork, resultCode);
			}
		}

		public void OnInGameMessagingMessageClosing(string noParameter)
		{
			LogToConsole("OnInGameMessagingMessageClosing called");

			if (InGameMessagingMessageClosingDelegate != null)
			{
				InGameMessagingMessageClosingDelegate();
			}
		}

		/// <summary>
		/// This method is called by the native code when the PRS Init call was successful.
		/// </summary>
		/// <param name="jsonStr">A JSON-encoded string containing the parameters.</param>
		public void OnPRSAuthSuccess(string jsonStr)
		{
			LogToConsole("OnPRSAuthSuccess called");

			if (PRSAuthSuccessDelegate != null)
			{
				Dictionary<string, object> successData = (Dictionary<string, object>)Json.Deserialize(jsonStr);
				long prsPlayerId = (long)successData["prsPlayerId"];
				string prsAuthToken = (string)successData["prsAuthToken"];

				PRSAuthSuccessDelegate(prsPlayerId, prsAuthToken);
			}
		}

		public void OnPRSAuthError(string jsonStr)
		{
			MarshalError("OnPRSAuthError", jsonStr, PRSAuthErrorDelegate);
		}

		/// <summary>
		/// This method is called by the native code when the Secure Config fetch was successful.
		/// </summary>
		/// <param name="jsonStr">A JSON-encoded string containing the parameters.</param>
		public void OnSecureConfigsFound(string jsonStr)
		{
			LogToConsole("OnSecureConfigsFound called: " + jsonStr);

			if (SecureConfigsFoundDelegate != null)
			{
				Dictionary<string, object> configData = (Dictionary<string, object>)Json.Deserialize(jsonStr);
				bool fromNetwork = ((long)configData["fromNetwork"] != 0);
				Dictionary<string, object> values = (Dictionary<string, object>)configData["values"];

				var newValues = new Dictionary<string, string>();
				foreach (var kvp in values)
				{
					newValues[kvp.Key] = (string)kvp.Value;
				}

				SecureConfigsFoundDelegate(fromNetwork, newValues);
			}
		}

		public void OnSecureConfigError(string jsonStr)
		{
			MarshalError("OnSecureConfigError", jsonStr, SecureConfigErrorDelegate);
		}

		/// <summary>
		/// This method is called by the native code when the AppVersion fetch was successful.
		/// </summary>
		/// <param name="jsonStr">A JSON-encoded string containing the parameters.</param>
		public void OnAppVersionFound(string jsonStr)
		{
			LogToConsole("OnAppVersionFound called: " + jsonStr);

			if (AppVersionFoundDelegate != null)
			{
				Dictionary<string, object> versionData = (Dictionary<string, object>)Json.Deserialize(jsonStr);
				bool fromNetwork = ((long)versionData["fromNetwork"] != 0);
				string installedVersion = (string)versionData["installedVersion"];
				string bestVersion = (string)versionData["bestVersion"];
				string updateURL = (string)versionData["updateURL"];
				string message = (string)versionData["message"];

				AppVersionFoundDelegate(fromNetwork, installedVersion, bestVersion, updateURL, message);
			}
		}

		public void OnAppVersionError(string jsonStr)
		{
			MarshalError("OnAppVersionError", jsonStr, AppVersionErrorDelegate);
		}

		/// <summary>
		/// This method is called by the native code when the Vault inventory update was successful.
		/// </summary>
		/// <param name="jsonStr">A JSON-encoded string containing the parameters.</param>
		public void OnVaultInventoryUpdated(string jsonStr)
		{
			LogToConsole("OnVaultInventoryUpdated called: " + jsonStr);

			if (VaultInventoryUpdatedDelegate != null)
			{
				Dictionary<string, object> inventoryData = (Dictionary<string, object>)Json.Deserialize(jsonStr);
				bool fromNetwork = ((long)inventoryData["fromNetwork"] != 0);
				var values = (List<object>)inventoryData["values"];


				VaultInventoryValue[] itemValues = new VaultInventoryValue[values.Count];

				for (int i = 0; i < values.Count; i++)
				{
					var valuesElement = (Dictionary<string, object>)values[i];
					itemValues[i].key = (string)valuesElement["key"];

					itemValues[i].valueString = string.Empty;
					itemValues[i].valueLong = null;

					object val = valuesElement["value"];
					if (val is string)
					{
						itemValues[i].valueString = (string)val;
					} else {
						itemValues[i].valueLong = (long)val;
					}
					itemValues[i].version = (int)(long)valuesElement["version"];

					itemValues[i].min = null;
					itemValues[i].max = null;
					if (valuesElement.TryGetValue("min", out val)) {
						itemValues[i].min = (long)val;
					}
					if (valuesElement.TryGetValue("max", out val)) {
						itemValues[i].max = (long)val;
					}
				}

				VaultInventoryUpdatedDelegate(fromNetwork, itemValues);
			}
		}

		public void OnVaultGetInventoryError(string jsonStr)
		{
			MarshalError("OnVaultGetInventoryError", jsonStr, VaultGetInventoryErrorDelegate);
		}

		public void OnVaultModifyInventoryError(string jsonStr)
		{
			MarshalError("OnVaultModifyInventoryError", jsonStr, VaultModifyInventoryErrorDelegate);
		}

		public void OnVaultBlobKeysRetrieved(string jsonStr)
		{
			LogToConsole("OnVaultBlobKeysRetrieved called: " + jsonStr);

			if (VaultBlobKeysRetrievedDelegate != null)
			{
				Dictionary<string, object> data = (Dictionary<string, object>)Json.Deserialize(jsonStr);
				var keys = (List<object>)data["keys"];

				string[] realKeys = new string[keys.Count];
				for (int i = 0; i < keys.Count; i++)
				{
					realKeys[i] = (string)keys[i];
				}

				VaultBlobKeysRetrievedDelegate(realKeys);
			}
		}

		public void OnGetVaultBlobKeysError(string jsonStr)
		{
			MarshalError("OnGetVaultBlobKeysError", jsonStr, GetVaultBlobKeysErrorDelegate);
		}

		public void OnVaultBlobRetrieved(string jsonStr)
		{
			LogToConsole("OnVaultBlobRetrieved called: " + jsonStr);

			if (VaultBlobRetrievedDelegate != null)
			{
				Dictionary<string, object> data = (Dictionary<string, object>)Json.Deserialize(jsonStr);
				string key = (string)data["key"];
				string val = (string)data["value"];
				int version = (int)(long)data["version"];

				VaultBlobRetrievedDelegate(key, val, version);
			}
		}

		public void OnGetVaultBlobError(string jsonStr)
		{
			MarshalError("OnGetVaultBlobError", jsonStr, GetVaultBlobErrorDelegate);
		}

		public void OnSetVaultBlobError(string jsonStr)
		{
			MarshalError("OnSetVaultBlobError", jsonStr, SetVaultBlobErrorDelegate);
		}

		public void OnVaultBlobSet(string jsonStr)
		{
			LogToConsole("OnVaultBlobSet called: " + jsonStr);

			if (VaultBlobSetDelegate != null)
			{
				Dictionary<string, object> data = (Dictionary<string, object>)Json.Deserialize(jsonStr);
				string key = (string)data["key"];

				VaultBlobSetDelegate(key);
			}
		}

		/// <summary>
		/// This method is called by the native code when a push notification is received on the device.
		/// </summary>
		/// <param name="jsonStr">A JSON-encoded list of parameters.</param>
		public void OnPushNotificationReceived(string jsonStr)
		{
			LogToConsole("OnPushNotificationReceived called: " + jsonStr);

			if (PushNotificationReceivedDelegate != null)
			{
				Dictionary<string, object> notificationData = (Dictionary<string, object>)Json.Deserialize(jsonStr);
				string notificationId = (string)notificationData["notificationId"];
				string title = (string)notificationData["title"];
				string message = (string)notificationData["message"];
				string callbackData = (string)notificationData["callbackData"];
				string notificationJSON = (string)notificationData["notificationJSON"];

				PushNotificationReceivedDelegate(notificationId, title, message, callbackData, notificationJSON);
			}
		}

		/// <summary>
		/// This method is called by the native code when a notification created locally when the application is
		/// backgrounded and which is never actually sent through a push notification is received.
		/// </summary>
		/// <param name="jsonStr">A JSON-encoded list of parameters.</param>
		public void OnLocalNotificationReceived(string jsonStr)
		{
			LogToConsole("OnLocalNotificationReceived called: " + jsonStr);

			if (LocalNotificationReceivedDelegate != null)
			{
				Dictionary<string, object> notificationData = (Dictionary<string, object>)Json.Deserialize(jsonStr);
				string documentName = (string)notificationData["documentName"];
				string notificationJSON = (string)notificationData["notificationJSON"];

				LocalNotificationReceivedDelegate(documentName, notificationJSON);
			}
		}

		/// <summary>
		/// This method is called by the native code when the AdvertisingID is ready.
		/// </summary>
		/// <param name="advertisingID">The advertising ID.</param>
		public void OnAdvertisingIDFound(string advertisingID)
		{
			LogToConsole("OnAdvertisingIDFound called: " + advertisingID);

			if (AdvertisingIDFoundDelegate != null)
			{
				AdvertisingIDFoundDelegate(advertisingID);
			}
		}

		/// <summary>
		/// This method is called by the native code when the push registration id is ready.
		/// </summary>
		/// <param name="registrationID">The push registration id.</param>
		public void OnPushRegistrationIDObtained(string registrationID)
		{
			if (PushRegistrationIDObtainedDelegate != null)
			{
				PushRegistrationIDObtainedDelegate(registrationID);
			}
		}

		/// <summary>
		/// Internal method used by the native target to signal the receipt of an iap receipt redemption push notification.
		/// </summary>
		/// <param name="noParameter">Unused.</param>
		public void OnVaultIapReceiptRedemption(string noParameter)
		{
			LogToConsole("OnVaultIapReceiptRedemption called");

			if (VaultIapReceiptRedemptionDelegate != null)
			{
				VaultIapReceiptRedemptionDelegate();
			}
		}

		public void OnVaultIapReceiptError(string jsonStr)
		{
			MarshalError("OnVaultIapReceiptError", jsonStr, VaultIapReceiptErrorDelegate);
		}

		#endregion Callback Methods

		/// <summary>
		/// These fields are used to prevent re-allocating memory for the Reflection calls.
		/// </summary>
		private System.Type myType = typeof (GameBoostCallbackHandler);
		private object[] myObjects = new object[1];
		private static System.Type[] types = new System.Type[] { typeof (string) };
	}
}
