/*
 * Routes each GameBoost native call made from managed code through one of two interchangeable
 * forwarding classes, picked once per process by the runtime platform. NativeMethodsHelperBase
 * fixes the call surface; NativeMethodsHelperShared sends each call to the NativeMethods member
 * carrying the _Shared suffix, while NativeMethodsHelperInternal sends it to the member of the
 * same name without the suffix. Callers reach either one through NativeMethodsHelper.Instance,
 * which builds the matching subclass on first access and returns that same object afterwards.
 * Neither subclass holds state, checks arguments or alters results, so string/length pairs,
 * handles, out values and return codes pass straight between caller and NativeMethods.
 */
using System;
using UnityEngine;

namespace ValdeFen.GameBoost
{
	/// <summary>
	/// Base abstract class that defines abstract members for accessing native methods.
	/// </summary>
	abstract class NativeMethodsHelperBase : INativeMethodsHelperBase
	{
		// Base
		public abstract void GameBoost_NOP();

		// Unity SDK
		public abstract IntPtr GameBoost_Unity_GetMessage();

		// In-Game Messaging
		public abstract IntPtr GameBoost_InGameMessaging_GetMessageForEvent(string Event, int Length);
		/// <summary>
		/// The returned IntPtr is neither read, copied nor released at this layer; whatever the
		/// caller must do with it, including any later release, happens outside these wrappers.
		/// </summary>
		public abstract IntPtr GameBoost_InGameMessaging_NotifyImageClicked(int ImageIndex, int ImageX, int ImageY);
		/// <summary>
		/// Takes a pointer back as an IntPtr and reports an int status; nothing here records which
		/// pointers were already passed, so handing in the same one twice reaches the native call
		/// twice.
		/// </summary>
		public abstract int GameBoost_InGameMessaging_FreeClickResult(IntPtr clickResult);
		public abstract int GameBoost_InGameMessaging_NotifyMessageClosed();

		// PRS APIs
		public abstract int GameBoost_PRS_Auth(string prsNamespace, int prsNamespaceLength, int principalType, string principal, int principalLength, string password, int passwordLength);
		/// <summary>
		/// Each string travels with its own int length because nothing in these wrappers derives a
		/// length from a string; a caller must pass a length that matches the string it sends, for
		/// example "abc" with 3.
		/// </summary>
		public abstract int GameBoost_PRS_Update_Profile(string prsNamespace, int prsNamespaceLength, string prsAuthToken, int prsAuthTokenLength, int principalType, string principal, int principalLength, string password, int passwordLength);
		/// <summary>
		/// The player id arrives only through the out long, while the int return carries the call's
		/// own result; the wrappers never inspect that int, so a caller that reads prsPlayerId
		/// without checking it may use a value from a failed call.
		/// </summary>
		public abstract int GameBoost_PRS_GetPlayerId(string prsAuthToken, int prsAuthTokenLength, out long prsPlayerId);

		// APIs
		public abstract int GameBoost_NetworkRefresh();

		// Vault Inventory APIs
		public abstract int GameBoost_Vault_AsyncGetInventory(string prsAuthToken, int prsAuthTokenLength);

		/// <summary>
		/// The item version rides along with the amount and is passed untouched, so any comparison
		/// against a stored version is left entirely to the native call rather than done here.
		/// </summary>
		public abstract int GameBoost_Unity_DecrementVaultValue(string itemKey, int itemKeyLength, long byAmount, int currentItemVersion);
		/// <summary>
		/// Four string/length pairs in a fixed order (token, provider, receipt, signature); because
		/// every pair is string then int, swapping two pairs still compiles and the mistake would
		/// only show up at run time.
		/// </summary>
		public abstract int GameBoost_Vault_AsyncRedeemIAPReceipt(string prsAuthToken, int prsAuthTokenLength, string provider, int providerLength, string receipt, int receiptLength, string signature, int signatureLength);

		// Notification APIs
		public abstract int GameBoost_Unity_RegisterForNotifications(string commaDelimitedNotificationTypes, int commaDelimitedNotificationTypesLength);
		/// <summary>
		/// The comma-delimited list is sent as one string, unsplit and unchecked; an empty string
		/// goes through as is, with its length of 0.
		/// </summary>
		public abstract int GameBoost_Unity_UnregisterFromNotifications(string commaDelimitedNotificationTypes, int commaDelimitedNotificationTypesLength);
		/// <summary>
		/// Shares the exact parameter shape of the register and unregister calls, so mixing up
		/// which of the three is called compiles without complaint.
		/// </summary>
		public abstract int GameBoost_Unity_SetNotificationTypes(string commaDelimitedNotificationTypes, int commaDelimitedNotificationTypesLength);

		/// <summary>
		/// Takes no arguments; whatever session it ends is identified on the native side, not by
		/// anything passed through this layer.
		/// </summary>
		public abstract int GameBoost_Unity_EndSession();
		/// <summary>
		/// LogToUnity is an int rather than a bool, so a caller passes a number such as 0 or 1 and
		/// the value reaches the native call unchanged.
		/// </summary>
		public abstract int GameBoost_Unity_Init(int LogToUnity);
		/// <summary>
		/// Mixes three string/length pairs with a long timestamp and two int pixel sizes; all are
		/// positional, so two swapped ints, such as width and height, still compile and are
		/// forwarded as given.
		/// </summary>
		public abstract int GameBoost_Unity_SetPlatformData(string OSVersion, int OSVersionLength, string store, int storeLength, long installTimeUnixTimestamp, int WidthPixels, int HeightPixels, string currentAppVersion, int currentAppVersionLength);
		/// <summary>
		/// String counterpart of GameBoost_Unity_SetVaultNumberValue: both carry an item key and an
		/// int itemVersion, but this one sends the new value as a string with its length.
		/// </summary>
		public abstract int GameBoost_Unity_SetVaultStringValue(string itemKey, int itemKeyLength, string newValue, int newValueLength, int itemVersion);
		/// <summary>
		/// The new value is a long, so no length argument is needed for it; only the key carries a
		/// length.
		/// </summary>
		public abstract int GameBoost_Unity_SetVaultNumberValue(string itemKey, int itemKeyLength, long newValue, int itemVersion);
		/// <summary>
		/// Eleven positional arguments: five string/length pairs followed by timeZoneMs; the
		/// overrides below forward them in exactly this order, so any reordering here has to be
		/// mirrored in both subclasses and in NativeMethods.
		/// </summary>
		public abstract int GameBoost_Unity_BeginSession(string directory, int directoryLength, string SKU, int SKULength, string wtAppID, int wtAppIdLength,
			string overrideLanguage, int overrideLanguageLength,
			string overrideCountry, int overrideCountryLength,
			int timeZoneMs);
		/// <summary>
		/// DevelFlags is a plain int forwarded unchanged; these wrappers place no limit on which
		/// bits may be set.
		/// </summary>
		public abstract int GameBoost_Devel_SetFlags(int DevelFlags);
		/// <summary>
		/// LogLevel is forwarded as an int with no range check at this layer.
		/// </summary>
		public abstract int GameBoost_Devel_SetLogLevel(int LogLevel);
		/// <summary>
		/// Same string-plus-length shape as GameBoost_Devel_LoadConfigFile; only the method chosen
		/// tells the native side whether Config holds text or a file name.
		/// </summary>
		public abstract int GameBoost_Devel_LoadConfigString(string Config, int Length);
		public abstract int GameBoost_Devel_LoadConfigFile(string Config, int Length);

		// APIs
		public abstract int GameBoost_SetOverrideLanguage(string overrideLanguage, int Length);
		/// <summary>
		/// Override setters here and platform setters below share parameter shapes, so calling the
		/// wrong family compiles and is caught only by what the native side does.
		/// </summary>
		public abstract int GameBoost_SetOverrideCountry(string overrideCountry, int Length);
		/// <summary>
		/// Time zones in this API are int milliseconds; one hour, for example, is 3600000.
		/// </summary>
		public abstract int GameBoost_SetOverrideTimeZoneMs(int overrideTimeZoneMs);
		public abstract int GameBoost_SetPlatformLanguage(string platformLanguage, int Length);
		public abstract int GameBoost_SetPlatformCountry(string country, int Length);
		/// <summary>
		/// Also in milliseconds, the same unit as GameBoost_SetOverrideTimeZoneMs and the
		/// timeZoneMs argument of GameBoost_Unity_BeginSession.
		/// </summary>
		public abstract int GameBoost_SetPlatformTimeZoneMs(int TimeZoneMs);

		/// <summary>
		/// Takes only the auth token; any key list it yields is not returned through this int.
		/// </summary>
		public abstract int GameBoost_Vault_AsyncGetBlobKeys(string prsAuthToken, int prsAuthTokenLength);
		public abstract int GameBoost_Vault_AsyncGetBlob(string prsAuthToken, int prsAuthTokenLength, string itemKey, int itemKeyLength);
		/// <summary>
		/// The currentItemVersion int travels with the value, in the same position as in
		/// GameBoost_Unity_DecrementVaultValue, and is passed on without any check here.
		/// </summary>
		public abstract int GameBoost_Vault_AsyncSetBlob(
			string prsAuthToken, int prsAuthTokenLength,
			string itemKey, int itemKeyLength,
			string itemValue, int itemValueLength,
			int currentItemVersion);

		// Multiplayer C API
		public abstract IntPtr GameBoost_Multiplayer_Init(string hostname, int hostnameLength, int port, string prsAuthToken, int prsAuthTokenLength);
		/// <summary>
		/// systemHandle is the same IntPtr type that GameBoost_Multiplayer_Init returns; no wrapper
		/// checks it, so a zero or stale handle goes straight to the native call.
		/// </summary>
		public abstract int GameBoost_Multiplayer_StartListeningToInstance(IntPtr systemHandle, string gameInstanceId, int gameInstanceIdLength);
		/// <summary>
		/// Returns void, so a caller gets no status back; the wrappers also do not clear the
		/// caller's copy of the handle.
		/// </summary>
		public abstract void GameBoost_Multiplayer_Free(IntPtr systemHandle);
		/// <summary>
		/// Returns an IntPtr that has the same type as the eventHandle accepted by
		/// GameBoost_Multiplayer_GetEventAsJSON; the wrappers neither test it for zero nor keep it.
		/// </summary>
		public abstract IntPtr GameBoost_Multiplayer_Poll(IntPtr systemHandle);
		/// <summary>
		/// JSON comes back as a raw pointer plus a byte count rather than a managed string, so the
		/// caller has to read jsonLen bytes from json itself.
		/// </summary>
		public abstract int GameBoost_Multiplayer_GetEventAsJSON(IntPtr eventHandle, out IntPtr json, out int jsonLen);
		/// <summary>
		/// gameDataLength and numInvitees are passed separately from the arrays they describe;
		/// nothing here checks that they equal gameData.Length or inviteePlayerReferences.Length.
		/// </summary>
		public abstract int GameBoost_Multiplayer_AsyncCreateGame(IntPtr systemHandle, byte[] gameData, int gameDataLength, int numInvitees, IntPtr[] inviteePlayerReferences, out int msgId);
		/// <summary>
		/// Like GameBoost_Multiplayer_AsyncCreateGame, it reports an id through the out int msgId
		/// and a status through the int return.
		/// </summary>
		public abstract int GameBoost_Multiplayer_AsyncGameAction(IntPtr systemHandle, byte[] gameData, int gameDataLength, string gameInstanceId, int gameInstanceIdLength, out int msgId);
		/// <summary>
		/// Takes only the handle; any summaries it yields do not come back through this call's int
		/// result.
		/// </summary>
		public abstract int GameBoost_Multiplayer_AsyncGetGameSummaries(IntPtr systemHandle);
	}

	/// <summary>
	/// This class exposes all the native APIs from the shared GameBoostCore library.
	/// </summary>
	class NativeMethodsHelperShared : NativeMethodsHelperBase
	{
		// Base
		public override void GameBoost_NOP()
		{
			// Forwards to the _Shared entry point with nothing added, so the behaviour and any
			// failure are exactly those of NativeMethods.
			NativeMethods.GameBoost_NOP_Shared();
		}

		// Unity SDK
		public override IntPtr GameBoost_Unity_GetMessage()
		{
			// Returns the native pointer unchanged; this class keeps no copy of it.
			return NativeMethods.GameBoost_Unity_GetMessage_Shared();
		}

		// In-Game Messaging
		public override IntPtr GameBoost_InGameMessaging_GetMessageForEvent(string Event, int Length)
		{
			// Passes Event and Length unchanged; a Length that does not match Event is not caught
			// here.
			return NativeMethods.GameBoost_InGameMessaging_GetMessageForEvent_Shared(Event, Length);
		}

		public override IntPtr GameBoost_InGameMessaging_NotifyImageClicked(int ImageIndex, int ImageX, int ImageY)
		{
			// Coordinates and the image index pass through as ints with no bounds check.
			return NativeMethods.GameBoost_InGameMessaging_NotifyImageClicked_Shared(ImageIndex, ImageX, ImageY);
		}

		public override int GameBoost_InGameMessaging_FreeClickResult(IntPtr clickResult)
		{
			return NativeMethods.GameBoost_InGameMessaging_FreeClickResult_Shared(clickResult);
		}

		public override int GameBoost_InGameMessaging_NotifyMessageClosed()
		{
			return NativeMethods.GameBoost_InGameMessaging_NotifyMessageClosed_Shared();
		}

		// PRS APIs
		public override int GameBoost_PRS_Auth(string prsNamespace, int prsNamespaceLength, int principalType, string principal, int principalLength, string password, int passwordLength)
		{
			return NativeMethods.GameBoost_PRS_Auth_Shared(prsNamespace, prsNamespaceLength, principalType, principal, principalLength, password, passwordLength);
		}

		public override int GameBoost_PRS_Update_Profile(string prsNamespace, int prsNamespaceLength, string prsAuthToken, int prsAuthTokenLength, int principalType, string principal, int principalLength, string password, int passwordLength)
		{
			return NativeMethods.GameBoost_PRS_Update_Profile_Shared(prsNamespace, prsNamespaceLength, prsAuthToken, prsAuthTokenLength, principalType, principal, principalLength, password, passwordLength);
		}

		public override int GameBoost_PRS_GetPlayerId(string prsAuthToken, int prsAuthTokenLength, out long prsPlayerId)
		{
			// The out argument is forwarded directly, so prsPlayerId is whatever the native call
			// writes into it.
			return NativeMethods.GameBoost_PRS_GetPlayerId_Shared(prsAuthToken, prsAuthTokenLength, out prsPlayerId);
		}

		// APIs
		public override int GameBoost_NetworkRefresh()
		{
			return NativeMethods.GameBoost_NetworkRefresh_Shared();
		}

		// Vault Inventory APIs
		public override int GameBoost_Vault_AsyncGetInventory(string prsAuthToken, int prsAuthTokenLength)
		{
			return NativeMethods.GameBoost_Vault_AsyncGetInventory_Shared(prsAuthToken, prsAuthTokenLength);
		}

		public override int GameBoost_Unity_DecrementVaultValue(string itemKey, int itemKeyLength, long byAmount, int currentItemVersion)
		{
			// Arguments are forwarded in declaration order, so the key, the amount and the version
			// arrive unchanged.
			return NativeMethods.GameBoost_Unity_DecrementVaultValue_Shared(itemKey, itemKeyLength, byAmount, currentItemVersion);
		}

		public override int GameBoost_Vault_AsyncRedeemIAPReceipt(string prsAuthToken, int prsAuthTokenLength, string provider, int providerLength, string receipt, int receiptLength, string signature, int signatureLength)
		{
			// Forwards all eight arguments in the same order as the abstract declaration.
			return NativeMethods.GameBoost_Vault_AsyncRedeemIAPReceipt_Shared(prsAuthToken, prsAuthTokenLength, provider, providerLength, receipt, receiptLength, signature, signatureLength);
		}

		// Notification APIs
		public override int GameBoost_Unity_RegisterForNotifications(string commaDelimitedNotificationTypes, int commaDelimitedNotificationTypesLength)
		{
			return NativeMethods.GameBoost_Unity_RegisterForNotifications_Shared(commaDelimitedNotificationTypes, commaDelimitedNotificationTypesLength);
		}

		public override int GameBoost_Unity_UnregisterFromNotifications(string commaDelimitedNotificationTypes, int commaDelimitedNotificationTypesLength)
		{
			return NativeMethods.GameBoost_Unity_UnregisterFromNotifications_Shared(commaDelimitedNotificationTypes, commaDelimitedNotificationTypesLength);
		}

		public override int GameBoost_Unity_SetNotificationTypes(string commaDelimitedNotificationTypes, int commaDelimitedNotificationTypesLength)
		{
			return NativeMethods.GameBoost_Unity_SetNotificationTypes_Shared(commaDelimitedNotificationTypes, commaDelimitedNotificationTypesLength);
		}

		public override int GameBoost_Unity_EndSession()
		{
			return NativeMethods.GameBoost_Unity_EndSession_Shared();
		}

		public override int GameBoost_Unity_Init(int LogToUnity)
		{
			// The int flag is forwarded unchanged.
			return NativeMethods.GameBoost_Unity_Init_Shared(LogToUnity);
		}

		public override int GameBoost_Unity_SetPlatformData(string OSVersion, int OSVersionLength, string store, int storeLength, long installTimeUnixTimestamp, int WidthPixels, int HeightPixels, string currentAppVersion, int currentAppVersionLength)
		{
			return NativeMethods.GameBoost_Unity_SetPlatformData_Shared(OSVersion, OSVersionLength, store, storeLength, installTimeUnixTimestamp, WidthPixels, HeightPixels, currentAppVersion, currentAppVersionLength);
		}

		public override int GameBoost_Unity_SetVaultStringValue(string itemKey, int itemKeyLength, string newValue, int newValueLength, int itemVersion)
		{
			return NativeMethods.GameBoost_Unity_SetVaultStringValue_Shared(itemKey, itemKeyLength, newValue, newValueLength, itemVersion);
		}

		public override int GameBoost_Unity_SetVaultNumberValue(string itemKey, int itemKeyLength, long newValue, int itemVersion)
		{
			return NativeMethods.GameBoost_Unity_SetVaultNumberValue_Shared(itemKey, itemKeyLength, newValue, itemVersion);
		}

		public override int GameBoost_Unity_BeginSession(string directory, int directoryLength, string SKU, int SKULength, string wtAppID, int wtAppIdLength, string overrideLanguage, int overrideLanguageLength, string overrideCountry, int overrideCountryLength, int timeZoneMs)
		{
			// Argument order here must stay in step with the abstract declaration and with
			// NativeMethods, since every argument is either a string or an int and a slip would
			// still compile.
			return NativeMethods.GameBoost_Unity_BeginSession_Shared(directory,directoryLength,SKU,SKULength,wtAppID,wtAppIdLength,overrideLanguage,overrideLanguageLength,overrideCountry,overrideCountryLength,timeZoneMs);
		}

		public override int GameBoost_Devel_SetFlags(int DevelFlags)
		{
			return NativeMethods.GameBoost_Devel_SetFlags_Shared(DevelFlags);
		}

		public override int GameBoost_Devel_SetLogLevel(int LogLevel)
		{
			return NativeMethods.GameBoost_Devel_SetLogLevel_Shared(LogLevel);
		}
		public override int GameBoost_Devel_LoadConfigString(string Config, int Length)
		{
			return NativeMethods.GameBoost_Devel_LoadConfigString_Shared(Config,Length);
		}

		public override int GameBoost_Devel_LoadConfigFile(string Config, int Length)
		{
			return NativeMethods.GameBoost_Devel_LoadConfigFile_Shared(Config,Length);
		}

		// APIs
		public override int GameBoost_SetOverrideLanguage(string overrideLanguage, int Length)
		{
			return NativeMethods.GameBoost_SetOverrideLanguage_Shared(overrideLanguage,Length);
		}

		public override int GameBoost_SetOverrideCountry(string overrideCountry, int Length)
		{
			return NativeMethods.GameBoost_SetOverrideCountry_Shared(overrideCountry,Length);
		}

		public override int GameBoost_SetOverrideTimeZoneMs(int overrideTimeZoneMs)
		{
			// Passes the override time zone through in milliseconds.
			return NativeMethods.GameBoost_SetOverrideTimeZoneMs_Shared(overrideTimeZoneMs);
		}

		public override int GameBoost_SetPlatformLanguage(string platformLanguage, int Length)
		{
			return NativeMethods.GameBoost_SetPlatformLanguage_Shared(platformLanguage, Length);
		}

		public override int GameBoost_SetPlatformCountry(string country, int Length)
		{
			return NativeMethods.GameBoost_SetPlatformCountry_Shared(country, Length);
		}

		public override int GameBoost_SetPlatformTimeZoneMs(int TimeZoneMs)
		{
			return NativeMethods.GameBoost_SetPlatformTimeZoneMs_Shared(TimeZoneMs);
		}

		public override int GameBoost_Vault_AsyncGetBlobKeys(string prsAuthToken, int prsAuthTokenLength)
		{
			return NativeMethods.GameBoost_Vault_AsyncGetBlobKeys_Shared(prsAuthToken, prsAuthTokenLength);
		}

		public override int GameBoost_Vault_AsyncGetBlob(string prsAuthToken, int prsAuthTokenLength, string itemKey, int itemKeyLength)
		{
			return NativeMethods.GameBoost_Vault_AsyncGetBlob_Shared(prsAuthToken, prsAuthTokenLength, itemKey, itemKeyLength);
		}

		public override int GameBoost_Vault_AsyncSetBlob(
			string prsAuthToken, int prsAuthTokenLength,
			string itemKey, int itemKeyLength,
			string itemValue, int itemValueLength,
			int currentItemVersion)
		{
			// Forwards the blob value and its version as given.
			return NativeMethods.GameBoost_Vault_AsyncSetBlob_Shared(prsAuthToken, prsAuthTokenLength, itemKey, itemKeyLength, itemValue, itemValueLength, currentItemVersion);
		}

		// Multiplayer C API
		public override IntPtr GameBoost_Multiplayer_Init(string hostname, int hostnameLength, int port, string prsAuthToken, int prsAuthTokenLength)
		{
			// The handle returned here comes straight from NativeMethods; this class does not
			// store it, so the caller owns it and is the one that must later pass it to
			// GameBoost_Multiplayer_Free.
			return NativeMethods.GameBoost_Multiplayer_Init_Shared(hostname, hostnameLength, port, prsAuthToken, prsAuthTokenLength);
		}

		public override int GameBoost_Multiplayer_StartListeningToInstance(IntPtr systemHandle, string gameInstanceId, int gameInstanceIdLength)
		{
			return NativeMethods.GameBoost_Multiplayer_StartListeningToInstance_Shared(systemHandle, gameInstanceId, gameInstanceIdLength);
		}

		public override void GameBoost_Multiplayer_Free(IntPtr systemHandle)
		{
			// No status comes back from the native free.
			NativeMethods.GameBoost_Multiplayer_Free_Shared(systemHandle);
		}

		public override IntPtr GameBoost_Multiplayer_Poll(IntPtr systemHandle)
		{
			// A zero result is forwarded to the caller like any other value.
			return NativeMethods.GameBoost_Multiplayer_Poll_Shared(systemHandle);
		}

		public override int GameBoost_Multiplayer_GetEventAsJSON(IntPtr eventHandle, out IntPtr json, out int jsonLen)
		{
			// Both out values are written by the native call and passed back through unchanged.
			return NativeMethods.GameBoost_Multiplayer_GetEventAsJSON_Shared(eventHandle, out json, out jsonLen);
		}

		public override int GameBoost_Multiplayer_AsyncCreateGame(IntPtr systemHandle, byte[] gameData, int gameDataLength, int numInvitees, IntPtr[] inviteePlayerReferences, out int msgId)
		{
			// Arrays are handed to NativeMethods as they are, with their lengths supplied
			// separately by the caller.
			return NativeMethods.GameBoost_Multiplayer_AsyncCreateGame_Shared(systemHandle, gameData, gameDataLength, numInvitees, inviteePlayerReferences, out msgId);
		}

		public override int GameBoost_Multiplayer_AsyncGameAction(IntPtr systemHandle, byte[] gameData, int gameDataLength, string gameInstanceId, int gameInstanceIdLength, out int msgId)
		{
			// The out msgId is written by the native call and passed back unchanged.
			return NativeMethods.GameBoost_Multiplayer_AsyncGameAction_Shared(systemHandle, gameData, gameDataLength, gameInstanceId, gameInstanceIdLength, out msgId);
		}

		public override int GameBoost_Multiplayer_AsyncGetGameSummaries(IntPtr systemHandle)
		{
			// Forwards the handle with no check.
			return NativeMethods.GameBoost_Multiplayer_AsyncGetGameSummaries_Shared(systemHandle);
		}
	}

	/// <summary>
	/// This class exposes all the internal only native APIs from the GameBoostCore library.
	/// </summary>
	class NativeMethodsHelperInternal : NativeMethodsHelperBase
	{
		// Base
		public override void GameBoost_NOP()
		{
			// Forwards to the NativeMethods member of the same name without the _Shared suffix;
			// each override in this class follows that one-to-one pattern with no extra logic.
			NativeMethods.GameBoost_NOP();
		}

		// Unity SDK
		public override IntPtr GameBoost_Unity_GetMessage()
		{
			// The pointer is returned unchanged, as in NativeMethodsHelperShared.
			return NativeMethods.GameBoost_Unity_GetMessage();
		}

		// In-Game Messaging
		public override IntPtr GameBoost_InGameMessaging_GetMessageForEvent(string Event, int Length)
		{
			return NativeMethods.GameBoost_InGameMessaging_GetMessageForEvent(Event, Length);
		}

		public override IntPtr GameBoost_InGameMessaging_NotifyImageClicked(int ImageIndex, int ImageX, int ImageY)
		{
			return NativeMethods.GameBoost_InGameMessaging_NotifyImageClicked(ImageIndex, ImageX, ImageY);
		}

		public override int GameBoost_InGameMessaging_FreeClickResult(IntPtr clickResult)
		{
			// The int status is returned as is.
			return NativeMethods.GameBoost_InGameMessaging_FreeClickResult(clickResult);
		}

		public override int GameBoost_InGameMessaging_NotifyMessageClosed()
		{
			return NativeMethods.GameBoost_InGameMessaging_NotifyMessageClosed();
		}

		// PRS APIs
		public override int GameBoost_PRS_Auth(string prsNamespace, int prsNamespaceLength, int principalType, string principal, int principalLength, string password, int passwordLength)
		{
			return NativeMethods.GameBoost_PRS_Auth(prsNamespace, prsNamespaceLength, principalType, principal, principalLength, password, passwordLength);
		}

		public override int GameBoost_PRS_Update_Profile(string prsNamespace, int prsNamespaceLength, string prsAuthToken, int prsAuthTokenLength, int principalType, string principal, int principalLength, string password, int passwordLength)
		{
			return NativeMethods.GameBoost_PRS_Update_Profile(prsNamespace, prsNamespaceLength, prsAuthToken, prsAuthTokenLength, principalType, principal, principalLength, password, passwordLength);
		}

		public override int GameBoost_PRS_GetPlayerId(string prsAuthToken, int prsAuthTokenLength, out long prsPlayerId)
		{
			// The out value is forwarded directly, as in NativeMethodsHelperShared.
			return NativeMethods.GameBoost_PRS_GetPlayerId(prsAuthToken, prsAuthTokenLength, out prsPlayerId);
		}

		// APIs
		public override int GameBoost_NetworkRefresh()
		{
			return NativeMethods.GameBoost_NetworkRefresh();
		}

		// Vault Inventory APIs
		public override int GameBoost_Vault_AsyncGetInventory(string prsAuthToken, int prsAuthTokenLength)
		{
			return NativeMethods.GameBoost_Vault_AsyncGetInventory(prsAuthToken, prsAuthTokenLength);
		}

		public override int GameBoost_Unity_DecrementVaultValue(string itemKey, int itemKeyLength, long byAmount, int currentItemVersion)
		{
			// Argument order matches the abstract declaration.
			return NativeMethods.GameBoost_Unity_DecrementVaultValue(itemKey, itemKeyLength, byAmount, currentItemVersion);
		}

		public override int GameBoost_Vault_AsyncRedeemIAPReceipt(string prsAuthToken, int prsAuthTokenLength, string provider, int providerLength, string receipt, int receiptLength, string signature, int signatureLength)
		{
			return NativeMethods.GameBoost_Vault_AsyncRedeemIAPReceipt(prsAuthToken, prsAuthTokenLength, provider, providerLength, receipt, receiptLength, signature, signatureLength);
		}

		// Notification APIs
		public override int GameBoost_Unity_RegisterForNotifications(string commaDelimitedNotificationTypes, int commaDelimitedNotificationTypesLength)
		{
			return NativeMethods.GameBoost_Unity_RegisterForNotifications(commaDelimitedNotificationTypes, commaDelimitedNotificationTypesLength);
		}

		public override int GameBoost_Unity_UnregisterFromNotifications(string commaDelimitedNotificationTypes, int commaDelimitedNotificationTypesLength)
		{
			return NativeMethods.GameBoost_Unity_UnregisterFromNotifications(commaDelimitedNotificationTypes, commaDelimitedNotificationTypesLength);
		}

		public override int GameBoost_Unity_SetNotificationTypes(string commaDelimitedNotificationTypes, int commaDelimitedNotificationTypesLength)
		{
			return NativeMethods.GameBoost_Unity_SetNotificationTypes(commaDelimitedNotificationTypes, commaDelimitedNotificationTypesLength);
		}

		public override int GameBoost_Unity_EndSession()
		{
			return NativeMethods.GameBoost_Unity_EndSession();
		}

		public override int GameBoost_Unity_Init(int LogToUnity)
		{
			// Forwards the int flag unchanged.
			return NativeMethods.GameBoost_Unity_Init(LogToUnity);
		}

		public override int GameBoost_Unity_SetPlatformData(string OSVersion, int OSVersionLength, string store, int storeLength, long installTimeUnixTimestamp, int WidthPixels, int HeightPixels, string currentAppVersion, int currentAppVersionLength)
		{
			return NativeMethods.GameBoost_Unity_SetPlatformData(OSVersion, OSVersionLength, store, storeLength, installTimeUnixTimestamp, WidthPixels, HeightPixels, currentAppVersion, currentAppVersionLength);
		}

		public override int GameBoost_Unity_SetVaultStringValue(string itemKey, int itemKeyLength, string newValue, int newValueLength, int itemVersion)
		{
			return NativeMethods.GameBoost_Unity_SetVaultStringValue(itemKey, itemKeyLength, newValue, newValueLength, itemVersion);
		}

		public override int GameBoost_Unity_SetVaultNumberValue(string itemKey, int itemKeyLength, long newValue, int itemVersion)
		{
			return NativeMethods.GameBoost_Unity_SetVaultNumberValue(itemKey, itemKeyLength, newValue, itemVersion);
		}

		public override int GameBoost_Unity_BeginSession(string directory, int directoryLength, string SKU, int SKULength, string wtAppID, int wtAppIdLength, string overrideLanguage, int overrideLanguageLength, string overrideCountry, int overrideCountryLength, int timeZoneMs)
		{
			// Keeps the same argument order as the abstract declaration and as
			// NativeMethodsHelperShared, so callers see identical behaviour whichever subclass
			// Instance returns.
			return NativeMethods.GameBoost_Unity_BeginSession(directory, directoryLength, SKU, SKULength, wtAppID, wtAppIdLength, overrideLanguage, overrideLanguageLength, overrideCountry, overrideCountryLength, timeZoneMs);
		}

		public override int GameBoost_Devel_SetFlags(int DevelFlags)
		{
			return NativeMethods.GameBoost_Devel_SetFlags(DevelFlags);
		}

		public override int GameBoost_Devel_SetLogLevel(int LogLevel)
		{
			return NativeMethods.GameBoost_Devel_SetLogLevel(LogLevel);
		}

		public override int GameBoost_Devel_LoadConfigString(string Config, int Length)
		{
			return NativeMethods.GameBoost_Devel_LoadConfigString(Config, Length);
		}

		public override int GameBoost_Devel_LoadConfigFile(string Config, int Length)
		{
			// The string is forwarded unchanged with its caller-supplied length.
			return NativeMethods.GameBoost_Devel_LoadConfigFile(Config, Length);
		}

		// APIs
		public override int GameBoost_SetOverrideLanguage(string overrideLanguage, int Length)
		{
			return NativeMethods.GameBoost_SetOverrideLanguage(overrideLanguage, Length);
		}

		public override int GameBoost_SetOverrideCountry(string overrideCountry, int Length)
		{
			return NativeMethods.GameBoost_SetOverrideCountry(overrideCountry, Length);
		}

		public override int GameBoost_SetOverrideTimeZoneMs(int overrideTimeZoneMs)
		{
			return NativeMethods.GameBoost_SetOverrideTimeZoneMs(overrideTimeZoneMs);
		}

		public override int GameBoost_SetPlatformLanguage(string platformLanguage, int Length)
		{
			return NativeMethods.GameBoost_SetPlatformLanguage(platformLanguage, Length);
		}

		public override int GameBoost_SetPlatformCountry(string country, int Length)
		{
			return NativeMethods.GameBoost_SetPlatformCountry(country, Length);
		}

		public override int GameBoost_SetPlatformTimeZoneMs(int TimeZoneMs)
		{
			// Milliseconds, forwarded without change.
			return NativeMethods.GameBoost_SetPlatformTimeZoneMs(TimeZoneMs);
		}

		public override int GameBoost_Vault_AsyncGetBlobKeys(string prsAuthToken, int prsAuthTokenLength)
		{
			return NativeMethods.GameBoost_Vault_AsyncGetBlobKeys(prsAuthToken, prsAuthTokenLength);
		}

		public override int GameBoost_Vault_AsyncGetBlob(string prsAuthToken, int prsAuthTokenLength, string itemKey, int itemKeyLength)
		{
			return NativeMethods.GameBoost_Vault_AsyncGetBlob(prsAuthToken, prsAuthTokenLength, itemKey, itemKeyLength);
		}

		public override int GameBoost_Vault_AsyncSetBlob(
			string prsAuthToken, int prsAuthTokenLength,
			string itemKey, int itemKeyLength,
			string itemValue, int itemValueLength,
			int currentItemVersion)
		{
			// Forwards the blob value and its version as given.
			return NativeMethods.GameBoost_Vault_AsyncSetBlob(prsAuthToken, prsAuthTokenLength, itemKey, itemKeyLength, itemValue, itemValueLength, currentItemVersion);
		}

		// Multiplayer C API
		public override IntPtr GameBoost_Multiplayer_Init(string hostname, int hostnameLength, int port, string prsAuthToken, int prsAuthTokenLength)
		{
			// The returned handle is not stored; ownership stays with the caller.
			return NativeMethods.GameBoost_Multiplayer_Init(hostname, hostnameLength, port, prsAuthToken, prsAuthTokenLength);
		}

		public override int GameBoost_Multiplayer_StartListeningToInstance(IntPtr systemHandle, string gameInstanceId, int gameInstanceIdLength)
		{
			return NativeMethods.GameBoost_Multiplayer_StartListeningToInstance(systemHandle, gameInstanceId, gameInstanceIdLength);
		}

		public override void GameBoost_Multiplayer_Free(IntPtr systemHandle)
		{
			// Returns nothing, matching the void signature in the base class.
			NativeMethods.GameBoost_Multiplayer_Free(systemHandle);
		}

		public override IntPtr GameBoost_Multiplayer_Poll(IntPtr systemHandle)
		{
			return NativeMethods.GameBoost_Multiplayer_Poll(systemHandle);
		}

		public override int GameBoost_Multiplayer_GetEventAsJSON(IntPtr eventHandle, out IntPtr json, out int jsonLen)
		{
			// Both out values are written by the native call and passed back through unchanged.
			return NativeMethods.GameBoost_Multiplayer_GetEventAsJSON(eventHandle, out json, out jsonLen);
		}

		public override int GameBoost_Multiplayer_AsyncCreateGame(IntPtr systemHandle, byte[] gameData, int gameDataLength, int numInvitees, IntPtr[] inviteePlayerReferences, out int msgId)
		{
			// Arrays and their separate counts are forwarded exactly as received.
			return NativeMethods.GameBoost_Multiplayer_AsyncCreateGame(systemHandle, gameData, gameDataLength, numInvitees, inviteePlayerReferences, out msgId);
		}

		public override int GameBoost_Multiplayer_AsyncGameAction(IntPtr systemHandle, byte[] gameData, int gameDataLength, string gameInstanceId, int gameInstanceIdLength, out int msgId)
		{
			return NativeMethods.GameBoost_Multiplayer_AsyncGameAction(systemHandle, gameData, gameDataLength, gameInstanceId, gameInstanceIdLength, out msgId);
		}

		public override int GameBoost_Multiplayer_AsyncGetGameSummaries(IntPtr systemHandle)
		{
			// Forwards the handle with no check.
			return NativeMethods.GameBoost_Multiplayer_AsyncGetGameSummaries(systemHandle);
		}
	}


	/// <summary>
	/// Simple helper class because we can't define a static interface in C# and we need to make a choice
	/// of which set of native methods to use depending on the platform.  Simple singleton pattern to do that.
	/// </summary>
	class NativeMethodsHelper
	{
		/// <summary>
		/// Private and readonly, so only this class can lock on it and the lock object cannot be
		/// swapped out between readers.
		/// </summary>
		private static readonly object padlock = new object();

		/// <summary>
		/// Stays null until Instance is first read; it is assigned only inside the null check below
		/// and is never reset, so the platform choice holds for the rest of the process.
		/// </summary>
		private static NativeMethodsHelperBase _singleton;
		/// <summary>
		/// Callers use this property rather than constructing a subclass directly, so every caller
		/// that goes through it shares one forwarding object.
		/// </summary>
		internal static NativeMethodsHelperBase Instance
		{
			get
			{
				// The lock is taken on every read, not only the first; without it two threads
				// reading Instance for the first time could each construct an object and get
				// different instances.
				lock (padlock)
				{
					// Only the first read inside the lock constructs anything; later reads skip
					// straight to the return.
					if (_singleton == null)
					{
						// Only these two platforms pick the Internal forwarder; any other
						// RuntimePlatform value, such as Android or the editor, takes the else
						// branch and gets the Shared forwarder.
						if (Application.platform == RuntimePlatform.IPhonePlayer ||
							 Application.platform == RuntimePlatform.XBOX360)
						{
							// The Internal forwarder calls the NativeMethods members without the
							// _Shared suffix.
							_singleton = new NativeMethodsHelperInternal();
						}
						else
						{
							// The Shared forwarder calls the NativeMethods members that carry the
							// _Shared suffix.
							_singleton = new NativeMethodsHelperShared();
						}
					}
					// Returned inside the lock, so a caller never sees _singleton while another
					// thread is still assigning it.
					return _singleton;
				}
			}
		}
	}
}
