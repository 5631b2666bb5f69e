using System;
using System.Runtime.InteropServices;
#if UNITY_IOS || UNITY_TVOS
using AOT;
#endif

namespace ValdeFen.GameBoost
{
    internal static class NativeMethods
    {
		private const string GameBoostDllShared = "GameBoostCore";
		private const string GameBoostDllInternal = "__Internal";

		#region Shared native library
        //
        // AUTO_GENERATED_NATIVE_METHODS_SHARED
        // DO NOT EDIT MANUALLY, IT WILL BE OVERWRITTEN
        //
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_NOP")]
		internal static extern void GameBoost_NOP_Shared();
		
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Unity_GetMessage")]
		internal static extern System.IntPtr GameBoost_Unity_GetMessage_Shared();
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_InGameMessaging_GetMessageForEvent")]
		internal static extern System.IntPtr GameBoost_InGameMessaging_GetMessageForEvent_Shared(string Event, int Length);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_InGameMessaging_NotifyImageClicked")]
		internal static extern System.IntPtr GameBoost_InGameMessaging_NotifyImageClicked_Shared(int ImageIndex, int ImageX, int ImageY);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_InGameMessaging_FreeClickResult")]
		internal static extern int GameBoost_InGameMessaging_FreeClickResult_Shared(System.IntPtr clickResult);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_InGameMessaging_NotifyMessageClosed")]
		internal static extern int GameBoost_InGameMessaging_NotifyMessageClosed_Shared();
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_PRS_Auth")]
		internal static extern int GameBoost_PRS_Auth_Shared(string prsNamespace, int prsNamespaceLength, int principalType, string principal, int principalLength, string password, int passwordLength);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_PRS_Update_Profile")]
		internal static extern int GameBoost_PRS_Update_Profile_Shared(string prsNamespace, int prsNamespaceLength, string prsAuthToken, int prsAuthTokenLength, int principalType, string principal, int principalLength, string password, int passwordLength);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_PRS_GetPlayerId")]
		internal static extern int GameBoost_PRS_GetPlayerId_Shared(string prsAuthToken, int prsAuthTokenLength, out long prsPlayerId);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_NetworkRefresh")]
		internal static extern int GameBoost_NetworkRefresh_Shared();
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Vault_AsyncGetInventory")]
		internal static extern int GameBoost_Vault_AsyncGetInventory_Shared(string prsAuthToken, int prsAuthTokenLength);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Unity_DecrementVaultValue")]
		internal static extern int GameBoost_Unity_DecrementVaultValue_Shared(string itemKey, int itemKeyLength, long byAmount, int currentItemVersion);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Vault_AsyncRedeemIAPReceipt")]
		internal static extern int GameBoost_Vault_AsyncRedeemIAPReceipt_Shared(string prsAuthToken, int prsAuthTokenLength, string provider, int providerLength, string receipt, int receiptLength, string signature, int signatureLength);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Unity_RegisterForNotifications")]
		internal static extern int GameBoost_Unity_RegisterForNotifications_Shared(string commaDelimitedNotificationTypes, int commaDelimitedNotificationTypesLength);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Unity_UnregisterFromNotifications")]
		internal static extern int GameBoost_Unity_UnregisterFromNotifications_Shared(string commaDelimitedNotificationTypes, int commaDelimitedNotificationTypesLength);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Unity_SetNotificationTypes")]
		internal static extern int GameBoost_Unity_SetNotificationTypes_Shared(string commaDelimitedNotificationTypes, int commaDelimitedNotificationTypesLength);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Unity_EndSession")]
		internal static extern int GameBoost_Unity_EndSession_Shared();
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Unity_Init")]
		internal static extern int GameBoost_Unity_Init_Shared(int LogToUnity);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Unity_SetPlatformData")]
		internal static extern int GameBoost_Unity_SetPlatformData_Shared(string OSVersion, int OSVersionLength, string store, int storeLength, long installTimeUnixTimestamp, int WidthPixels, int HeightPixels, string currentAppVersion, int currentAppVersionLength);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Unity_SetVaultStringValue")]
		internal static extern int GameBoost_Unity_SetVaultStringValue_Shared(string itemKey, int itemKeyLength, string newValue, int newValueLength, int itemVersion);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Unity_SetVaultNumberValue")]
		internal static extern int GameBoost_Unity_SetVaultNumberValue_Shared(string itemKey, int itemKeyLength, long newValue, int itemVersion);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Unity_BeginSession")]
		internal static extern int GameBoost_Unity_BeginSession_Shared(string directory, int directoryLength, string SKU, int SKULength, string wtAppID, int wtAppIdLength, string overrideLanguage, int overrideLanguageLength, string overrideCountry, int overrideCountryLength, int timeZoneMs);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Devel_SetFlags")]
		internal static extern int GameBoost_Devel_SetFlags_Shared(int DevelFlags);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Devel_SetLogLevel")]
		internal static extern int GameBoost_Devel_SetLogLevel_Shared(int LogLevel);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Devel_LoadConfigString")]
		internal static extern int GameBoost_Devel_LoadConfigString_Shared(string Config, int Length);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Devel_LoadConfigFile")]
		internal static extern int GameBoost_Devel_LoadConfigFile_Shared(string Config, int Length);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_SetOverrideLanguage")]
		internal static extern int GameBoost_SetOverrideLanguage_Shared(string overrideLanguage, int Length);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_SetOverrideCountry")]
		internal static extern int GameBoost_SetOverrideCountry_Shared(string overrideCountry, int Length);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_SetOverrideTimeZoneMs")]
		internal static extern int GameBoost_SetOverrideTimeZoneMs_Shared(int overrideTimeZoneMs);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_SetPlatformLanguage")]
		internal static extern int GameBoost_SetPlatformLanguage_Shared(string platformLanguage, int Length);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_SetPlatformCountry")]
		internal static extern int GameBoost_SetPlatformCountry_Shared(string country, int Length);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_SetPlatformTimeZoneMs")]
		internal static extern int GameBoost_SetPlatformTimeZoneMs_Shared(int TimeZoneMs);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Vault_AsyncGetBlobKeys")]
		internal static extern int GameBoost_Vault_AsyncGetBlobKeys_Shared(string prsAuthToken, int prsAuthTokenLength);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Vault_AsyncGetBlob")]
		internal static extern int GameBoost_Vault_AsyncGetBlob_Shared(string prsAuthToken, int prsAuthTokenLength, string itemKey, int itemKeyLength);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Vault_AsyncSetBlob")]
		internal static extern int GameBoost_Vault_AsyncSetBlob_Shared(string prsAuthToken, int prsAuthTokenLength, string itemKey, int itemKeyLength, string itemValue, int itemValueLength, int currentItemVersion);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Multiplayer_Init")]
		internal static extern System.IntPtr GameBoost_Multiplayer_Init_Shared(string hostname, int hostnameLength, int port, string prsAuthToken, int prsAuthTokenLength);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Multiplayer_StartListeningToInstance")]
		internal static extern int GameBoost_Multiplayer_StartListeningToInstance_Shared(System.IntPtr systemHandle, string gameInstanceId, int gameInstanceIdLength);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Multiplayer_Free")]
		internal static extern void GameBoost_Multiplayer_Free_Shared(System.IntPtr systemHandle);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Multiplayer_Poll")]
		internal static extern System.IntPtr GameBoost_Multiplayer_Poll_Shared(System.IntPtr systemHandle);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Multiplayer_GetEventAsJSON")]
		internal static extern int GameBoost_Multiplayer_GetEventAsJSON_Shared(System.IntPtr eventHandle, out System.IntPtr json, out int jsonLen);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Multiplayer_AsyncCreateGame")]
		internal static extern int GameBoost_Multiplayer_AsyncCreateGame_Shared(System.IntPtr systemHandle, byte[] gameData, int gameDataLength, int numInvitees, System.IntPtr[] inviteePlayerReferences, out int msgId);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Multiplayer_AsyncGameAction")]
		internal static extern int GameBoost_Multiplayer_AsyncGameAction_Shared(System.IntPtr systemHandle, byte[] gameData, int gameDataLength, string gameInstanceId, int gameInstanceIdLength, out int msgId);
		
		[DllImport(GameBoostDllShared, EntryPoint = "GameBoost_Multiplayer_AsyncGetGameSummaries")]
		internal static extern int GameBoost_Multiplayer_AsyncGetGameSummaries_Shared(System.IntPtr systemHandle);
		#endregion Shared native library

		#region Internal native library
        //
        // AUTO_GENERATED_NATIVE_METHODS_INTERNAL
        // DO NOT EDIT MANUALLY, IT WILL BE OVERWRITTEN
        //
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_NOP")]
		internal static extern void GameBoost_NOP();
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Unity_GetMessage")]
		internal static extern System.IntPtr GameBoost_Unity_GetMessage();
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_InGameMessaging_GetMessageForEvent")]
		internal static extern System.IntPtr GameBoost_InGameMessaging_GetMessageForEvent(string Event, int Length);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_InGameMessaging_NotifyImageClicked")]
		internal static extern System.IntPtr GameBoost_InGameMessaging_NotifyImageClicked(int ImageIndex, int ImageX, int ImageY);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_InGameMessaging_FreeClickResult")]
		internal static extern int GameBoost_InGameMessaging_FreeClickResult(System.IntPtr clickResult);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_InGameMessaging_NotifyMessageClosed")]
		internal static extern int GameBoost_InGameMessaging_NotifyMessageClosed();
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_PRS_Auth")]
		internal static extern int GameBoost_PRS_Auth(string prsNamespace, int prsNamespaceLength, int principalType, string principal, int principalLength, string password, int passwordLength);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_PRS_Update_Profile")]
		internal static extern int GameBoost_PRS_Update_Profile(string prsNamespace, int prsNamespaceLength, string prsAuthToken, int prsAuthTokenLength, int principalType, string principal, int principalLength, string password, int passwordLength);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_PRS_GetPlayerId")]
		internal static extern int GameBoost_PRS_GetPlayerId(string prsAuthToken, int prsAuthTokenLength, out long prsPlayerId);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_NetworkRefresh")]
		internal static extern int GameBoost_NetworkRefresh();
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Vault_AsyncGetInventory")]
		internal static extern int GameBoost_Vault_AsyncGetInventory(string prsAuthToken, int prsAuthTokenLength);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Unity_DecrementVaultValue")]
		internal static extern int GameBoost_Unity_DecrementVaultValue(string itemKey, int itemKeyLength, long byAmount, int currentItemVersion);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Vault_AsyncRedeemIAPReceipt")]
		internal static extern int GameBoost_Vault_AsyncRedeemIAPReceipt(string prsAuthToken, int prsAuthTokenLength, string provider, int providerLength, string receipt, int receiptLength, string signature, int signatureLength);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Unity_RegisterForNotifications")]
		internal static extern int GameBoost_Unity_RegisterForNotifications(string commaDelimitedNotificationTypes, int commaDelimitedNotificationTypesLength);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Unity_UnregisterFromNotifications")]
		internal static extern int GameBoost_Unity_UnregisterFromNotifications(string commaDelimitedNotificationTypes, int commaDelimitedNotificationTypesLength);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Unity_SetNotificationTypes")]
		internal static extern int GameBoost_Unity_SetNotificationTypes(string commaDelimitedNotificationTypes, int commaDelimitedNotificationTypesLength);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Unity_EndSession")]
		internal static extern int GameBoost_Unity_EndSession();
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Unity_Init")]
		internal static extern int GameBoost_Unity_Init(int LogToUnity);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Unity_SetPlatformData")]
		internal static extern int GameBoost_Unity_SetPlatformData(string OSVersion, int OSVersionLength, string store, int storeLength, long installTimeUnixTimestamp, int WidthPixels, int HeightPixels, string currentAppVersion, int currentAppVersionLength);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Unity_SetVaultStringValue")]
		internal static extern int GameBoost_Unity_SetVaultStringValue(string itemKey, int itemKeyLength, string newValue, int newValueLength, int itemVersion);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Unity_SetVaultNumberValue")]
		internal static extern int GameBoost_Unity_SetVaultNumberValue(string itemKey, int itemKeyLength, long newValue, int itemVersion);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Unity_BeginSession")]
		internal static extern int GameBoost_Unity_BeginSession(string directory, int directoryLength, string SKU, int SKULength, string wtAppID, int wtAppIdLength, string overrideLanguage, int overrideLanguageLength, string overrideCountry, int overrideCountryLength, int timeZoneMs);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Devel_SetFlags")]
		internal static extern int GameBoost_Devel_SetFlags(int DevelFlags);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Devel_SetLogLevel")]
		internal static extern int GameBoost_Devel_SetLogLevel(int LogLevel);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Devel_LoadConfigString")]
		internal static extern int GameBoost_Devel_LoadConfigString(string Config, int Length);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Devel_LoadConfigFile")]
		internal static extern int GameBoost_Devel_LoadConfigFile(string Config, int Length);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_SetOverrideLanguage")]
		internal static extern int GameBoost_SetOverrideLanguage(string overrideLanguage, int Length);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_SetOverrideCountry")]
		internal static extern int GameBoost_SetOverrideCountry(string overrideCountry, int Length);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_SetOverrideTimeZoneMs")]
		internal static extern int GameBoost_SetOverrideTimeZoneMs(int overrideTimeZoneMs);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_SetPlatformLanguage")]
		internal static extern int GameBoost_SetPlatformLanguage(string platformLanguage, int Length);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_SetPlatformCountry")]
		internal static extern int GameBoost_SetPlatformCountry(string country, int Length);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_SetPlatformTimeZoneMs")]
		internal static extern int GameBoost_SetPlatformTimeZoneMs(int TimeZoneMs);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Vault_AsyncGetBlobKeys")]
		internal static extern int GameBoost_Vault_AsyncGetBlobKeys(string prsAuthToken, int prsAuthTokenLength);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Vault_AsyncGetBlob")]
		internal static extern int GameBoost_Vault_AsyncGetBlob(string prsAuthToken, int prsAuthTokenLength, string itemKey, int itemKeyLength);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Vault_AsyncSetBlob")]
		internal static extern int GameBoost_Vault_AsyncSetBlob(string prsAuthToken, int prsAuthTokenLength, string itemKey, int itemKeyLength, string itemValue, int itemValueLength, int currentItemVersion);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Multiplayer_Init")]
		internal static extern System.IntPtr GameBoost_Multiplayer_Init(string hostname, int hostnameLength, int port, string prsAuthToken, int prsAuthTokenLength);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Multiplayer_StartListeningToInstance")]
		internal static extern int GameBoost_Multiplayer_StartListeningToInstance(System.IntPtr systemHandle, string gameInstanceId, int gameInstanceIdLength);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Multiplayer_Free")]
		internal static extern void GameBoost_Multiplayer_Free(System.IntPtr systemHandle);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Multiplayer_Poll")]
		internal static extern System.IntPtr GameBoost_Multiplayer_Poll(System.IntPtr systemHandle);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Multiplayer_GetEventAsJSON")]
		internal static extern int GameBoost_Multiplayer_GetEventAsJSON(System.IntPtr eventHandle, out System.IntPtr json, out int jsonLen);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Multiplayer_AsyncCreateGame")]
		internal static extern int GameBoost_Multiplayer_AsyncCreateGame(System.IntPtr systemHandle, byte[] gameData, int gameDataLength, int numInvitees, System.IntPtr[] inviteePlayerReferences, out int msgId);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Multiplayer_AsyncGameAction")]
		internal static extern int GameBoost_Multiplayer_AsyncGameAction(System.IntPtr systemHandle, byte[] gameData, int gameDataLength, string gameInstanceId, int gameInstanceIdLength, out int msgId);
		
		[DllImport(GameBoostDllInternal, EntryPoint = "GameBoost_Multiplayer_AsyncGetGameSummaries")]
		internal static extern int GameBoost_Multiplayer_AsyncGetGameSummaries(System.IntPtr systemHandle);
		#endregion Internal native library
    }

	//
	// BEGIN AUTO_GENERATED_NATIVE_METHODS_HELPER_INTRFACE
	// DO NOT EDIT MANUALLY, IT WILL BE OVERWRITTEN
	//
	internal interface INativeMethodsHelperBase
	{
	
		void GameBoost_NOP();
		
		System.IntPtr GameBoost_Unity_GetMessage();
		
		System.IntPtr GameBoost_InGameMessaging_GetMessageForEvent(string Event, int Length);
		
		System.IntPtr GameBoost_InGameMessaging_NotifyImageClicked(int ImageIndex, int ImageX, int ImageY);
		
		int GameBoost_InGameMessaging_FreeClickResult(System.IntPtr clickResult);
		
		int GameBoost_InGameMessaging_NotifyMessageClosed();
		
		int GameBoost_PRS_Auth(string prsNamespace, int prsNamespaceLength, int principalType, string principal, int principalLength, string password, int passwordLength);
		
		int GameBoost_PRS_Update_Profile(string prsNamespace, int prsNamespaceLength, string prsAuthToken, int prsAuthTokenLength, int principalType, string principal, int principalLength, string password, int passwordLength);
		
		int GameBoost_PRS_GetPlayerId(string prsAuthToken, int prsAuthTokenLength, out long prsPlayerId);
		
		int GameBoost_NetworkRefresh();
		
		int GameBoost_Vault_AsyncGetInventory(string prsAuthToken, int prsAuthTokenLength);
		
		int GameBoost_Unity_DecrementVaultValue(string itemKey, int itemKeyLength, long byAmount, int currentItemVersion);
		
		int GameBoost_Vault_AsyncRedeemIAPReceipt(string prsAuthToken, int prsAuthTokenLength, string provider, int providerLength, string receipt, int receiptLength, string signature, int signatureLength);
		
		int GameBoost_Unity_RegisterForNotifications(string commaDelimitedNotificationTypes, int commaDelimitedNotificationTypesLength);
		
		int GameBoost_Unity_UnregisterFromNotifications(string commaDelimitedNotificationTypes, int commaDelimitedNotificationTypesLength);
		
		int GameBoost_Unity_SetNotificationTypes(string commaDelimitedNotificationTypes, int commaDelimitedNotificationTypesLength);
		
		int GameBoost_Unity_EndSession();
		
		int GameBoost_Unity_Init(int LogToUnity);
		
		int GameBoost_Unity_SetPlatformData(string OSVersion, int OSVersionLength, string store, int storeLength, long installTimeUnixTimestamp, int WidthPixels, int HeightPixels, string currentAppVersion, int currentAppVersionLength);
		
		int GameBoost_Unity_SetVaultStringValue(string itemKey, int itemKeyLength, string newValue, int newValueLength, int itemVersion);
		
		int GameBoost_Unity_SetVaultNumberValue(string itemKey, int itemKeyLength, long newValue, int itemVersion);
		
		int GameBoost_Unity_BeginSession(string directory, int directoryLength, string SKU, int SKULength, string wtAppID, int wtAppIdLength, string overrideLanguage, int overrideLanguageLength, string overrideCountry, int overrideCountryLength, int timeZoneMs);
		
		int GameBoost_Devel_SetFlags(int DevelFlags);
		
		int GameBoost_Devel_SetLogLevel(int LogLevel);
		
		int GameBoost_Devel_LoadConfigString(string Config, int Length);
		
		int GameBoost_Devel_LoadConfigFile(string Config, int Length);
		
		int GameBoost_SetOverrideLanguage(string overrideLanguage, int Length);
		
		int GameBoost_SetOverrideCountry(string overrideCountry, int Length);
		
		int GameBoost_SetOverrideTimeZoneMs(int overrideTimeZoneMs);
		
		int GameBoost_SetPlatformLanguage(string platformLanguage, int Length);
		
		int GameBoost_SetPlatformCountry(string country, int Length);
		
		int GameBoost_SetPlatformTimeZoneMs(int TimeZoneMs);
		
		int GameBoost_Vault_AsyncGetBlobKeys(string prsAuthToken, int prsAuthTokenLength);
		
		int GameBoost_Vault_AsyncGetBlob(string prsAuthToken, int prsAuthTokenLength, string itemKey, int itemKeyLength);
		
		int GameBoost_Vault_AsyncSetBlob(string prsAuthToken, int prsAuthTokenLength, string itemKey, int itemKeyLength, string itemValue, int itemValueLength, int currentItemVersion);
		
		System.IntPtr GameBoost_Multiplayer_Init(string hostname, int hostnameLength, int port, string prsAuthToken, int prsAuthTokenLength);
		
		int GameBoost_Multiplayer_StartListeningToInstance(System.IntPtr systemHandle, string gameInstanceId, int gameInstanceIdLength);
		
		void GameBoost_Multiplayer_Free(System.IntPtr systemHandle);
		
		System.IntPtr GameBoost_Multiplayer_Poll(System.IntPtr systemHandle);
		
		int GameBoost_Multiplayer_GetEventAsJSON(System.IntPtr eventHandle, out System.IntPtr json, out int jsonLen);
		
		int GameBoost_Multiplayer_AsyncCreateGame(System.IntPtr systemHandle, byte[] gameData, int gameDataLength, int numInvitees, System.IntPtr[] inviteePlayerReferences, out int msgId);
		
		int GameBoost_Multiplayer_AsyncGameAction(System.IntPtr systemHandle, byte[] gameData, int gameDataLength, string gameInstanceId, int gameInstanceIdLength, out int msgId);
		
		int GameBoost_Multiplayer_AsyncGetGameSummaries(System.IntPtr systemHandle);
		
	}
	//
	// END AUTO_GENERATED_NATIVE_METHODS_HELPER_INTRFACE
	//
}
