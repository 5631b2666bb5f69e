/*
 * Declares the callbacks a handler implements to receive plugin events, each taking one string.
 * Most come in success and error pairs for auth, secure configs, app version, vault inventory,
 * vault blobs and receipt redemption. Further callbacks cover in-game message closing, push and
 * local notifications, and the advertising ID.
 */
namespace ValdeFen.GameBoost
{
	public interface IGameBoostCallbackHandler
	{
		void OnInGameMessagingMessageClosing(string noParameter);

		void OnPRSAuthSuccess(string jsonStr);

		void OnPRSAuthError(string jsonStr);

		void OnSecureConfigsFound(string jsonStr);

		void OnSecureConfigError(string jsonStr);

		void OnAppVersionFound(string jsonStr);

		void OnAppVersionError(string jsonStr);

		void OnVaultInventoryUpdated(string jsonStr);

		void OnVaultGetInventoryError(string jsonStr);

		void OnVaultModifyInventoryError(string jsonStr);

		void OnVaultBlobKeysRetrieved(string jsonStr);

		void OnGetVaultBlobKeysError(string jsonStr);

		void OnVaultBlobRetrieved(string jsonStr);

		void OnGetVaultBlobError(string jsonStr);

		void OnVaultBlobSet(string jsonStr);

		void OnSetVaultBlobError(string jsonStr);

		void OnVaultIapReceiptRedemption(string noParameter);

		void OnVaultIapReceiptError(string jsonStr);

		void OnPushNotificationReceived(string jsonStr);

		void OnLocalNotificationReceived(string jsonStr);

		void OnAdvertisingIDFound(string advertisingID);
	}
}
