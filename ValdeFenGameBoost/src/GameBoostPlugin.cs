/*
 * Wraps a native GameBoost library for Unity behind one lazily created instance. Each public
 * method first checks PlatformSupported, a one-time probe of the native library, and returns early
 * with a default when that fails. Otherwise it forwards its arguments to
 * NativeMethodsHelper.Instance, passing strings together with their lengths, and hands the integer
 * status that comes back to HandleResultCode, which turns failure codes into .NET exceptions.
 * BeginSession sets up native logging, desktop platform data and the session, and EndSession
 * closes it; both flush the shared GameBoostCallbackHandler before any exception can be raised.
 * The in-game messaging methods read native structs through Marshal.PtrToStructure using the
 * sequential, unpadded layouts declared here.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;
using UnityEngine;

namespace ValdeFen.GameBoost
{
	/// <summary>
	/// The constructor is private, so the only way to get an instance is the Instance property,
	/// which builds it once and then keeps returning the same object.
	/// </summary>
	public class GameBoostPlugin
	{
		/// <summary>
		/// HandleResultCode throws this for any code that has no more specific .NET exception. Its
		/// Message is the enum name from ToString, for example "TooMuchData". For an integer that
		/// matches no declared member, the Message is just the number's digits.
		/// </summary>
		public class GameBoostException : Exception
		{
			public ResultCode ResultCode { get; private set; }

			public GameBoostException(ResultCode resultCode) : base(resultCode.ToString())
			{
				ResultCode = resultCode;
			}
		}

		/// <summary>
		/// HandleResultCode casts raw ints from the native calls to this enum, so each value here
		/// must equal the number the native side returns. Only Success and BadClick pass through
		/// HandleResultCode without an exception.
		/// </summary>
		public enum ResultCode
		{
			Success = 0,
			UnknownError = 1,
			UnknownServerError = 2,
			InvalidAuth = 3,
			UsernameAlreadyRegistered = 4,
			InvalidServerResponse = 5,
			InvalidRequest = 6,
			OutOfRange = 7,
			NullArgument = 8,
			InvalidArgument = 9,
			BadString = 10,
			NotBegun = 11,
			AlreadyBegun = 12,
			NotAllowed = 13,
			TooMuchData = 14,
			FileAccessError = 15,
			DataAbsent = 65537,
			EmptyCache = 69633,
			NoCacheFile = 69634,
			CacheFileError = 69635,
			CorruptCache = 69636,
			OldCache = 69637,
			ServerCorrupt = 73729,
			NoSuchVaultRecord = 131073,
			VaultNotInitialized = 131074,
			NoMessage = 163841,
			BadClick = 163842,
			UnknownNetworkError = 196609,
			UnknownDNSError = 196610,
			HTTPError = 196611,
			InvalidAddress = 196612,
			InvalidSocket = 196613,
			ConnectionAborted = 196614,
			ConnectionReset = 196615,
			ConnectionRefused = 196616,
			HostNotFound = 196617,
			NoAddressFound = 196618,
			NetworkInterfaceNotFound = 196619,
			MalformedHTTPMessage = 196620,
			MalformedMultipartMessage = 196621,
			WebsocketError = 196622
		};

		/// <summary>
		/// Guards only the creation of _singleton in Instance. The cached PlatformSupported fields
		/// are read and written without this lock.
		/// </summary>
		private static readonly object padlock = new object();

		/// <summary>
		/// Stays null until Instance is first read, and after that it is never replaced.
		/// </summary>
		private static GameBoostPlugin _singleton;

		/// <summary>
		/// Set once in the constructor and exposed through CallbackHandler. BeginSession and
		/// EndSession flush it by calling its Update method.
		/// </summary>
		private GameBoostCallbackHandler _callbackHandler;

		/// <summary>
		/// Reuses a GameObject named "GameBoostCallbackHandler" if the scene already has one, and
		/// creates it otherwise. This keeps repeated construction from producing duplicate handler
		/// objects.
		/// </summary>
		private GameBoostPlugin()
		{
			GameObject gameObject = GameObject.Find("GameBoostCallbackHandler");
			
			if (gameObject == null) 
			{
				gameObject = new GameObject("GameBoostCallbackHandler");

				// Not recommended for apps with lots of scenes, but
				// keeps things simple for this example.
				GameObject.DontDestroyOnLoad(gameObject);
			}

			// A found object may lack the handler component, so the component is added when it is
			// missing. That way _callbackHandler is never left null by this constructor.
			var component = gameObject.GetComponent(typeof(GameBoostCallbackHandler));

			if (component == null)
			{
				component = gameObject.AddComponent<GameBoostCallbackHandler>();
			}
			
			_callbackHandler = (GameBoostCallbackHandler)component;
		}

		/// <summary>
		/// Tells whether the native probe has already run. It is set after the first probe whether
		/// the probe succeeded or not.
		/// </summary>
		private static bool initializedPlatformSupported = false;

		/// <summary>
		/// The cached probe result. It stays false when the probe threw.
		/// </summary>
		private static bool platformSupported = false;

		public static bool PlatformSupported
		{
			get
			{
				// Only the first read calls into native code. Every later read returns the cached
				// answer, so a failed probe is logged once and never retried.
				if (!initializedPlatformSupported)
				{
					try
					{
						// A no-op native call whose only job is to show that the library and its
						// entry point can be loaded and called. If loading fails, the exception is
						// caught below instead of reaching the caller.
						NativeMethodsHelper.Instance.GameBoost_NOP();
						platformSupported = true;
					}
					catch (Exception e)
					{
						UnityEngine.Debug.LogError("Platform not supported or GameBoost Dll not found. Disabling C# support for GameBoost: " + e);
					}

					// This is set outside the try block, so a failing probe is also final.
					// Afterward every public method just returns its default value.
					initializedPlatformSupported = true;
				}

				return platformSupported;
			}
		}

		/// <summary>
		/// Lazily creates the single instance under padlock, so two threads reading this at the
		/// same moment cannot each construct their own handler object.
		/// </summary>
		public static GameBoostPlugin Instance
		{
			get
			{
				lock (padlock)
				{
					if (_singleton == null)
					{
						_singleton = new GameBoostPlugin();
					}
					return _singleton;
				}
			}
		}

		public GameBoostCallbackHandler CallbackHandler
		{
			get
			{
				return _callbackHandler;
			}
		}

		/// <summary>
		/// The shorter overloads pass string.Empty for any override they omit and -1 for
		/// overrideTimeZoneMs, then forward to the six-argument BeginSession.
		/// </summary>
		public void BeginSession(string directory, string wtAppID, string SKU)
		{
			BeginSession(directory, wtAppID, SKU, string.Empty, string.Empty, -1);
		}

		public void BeginSession(string directory, string wtAppID, string SKU, string overrideLanguage)
		{
			BeginSession(directory, wtAppID, SKU, overrideLanguage, string.Empty, -1);
		}

		public void BeginSession(string directory, string wtAppID, string SKU, string overrideLanguage, string overrideCountry)
		{
			BeginSession(directory, wtAppID, SKU, overrideLanguage, overrideCountry, -1);
		}

		/// <summary>
		/// Runs in a fixed order. First it sets up native logging. Then, on platforms other than
		/// Android and iOS, it sends OS, display, plugin version, language, country and time zone
		/// data. Next it starts the native session, logs guidance if the directory was not
		/// writable, flushes callbacks, and only then raises any error from the result code.
		/// </summary>
		public void BeginSession(string directory, string wtAppID, string SKU, string overrideLanguage, string overrideCountry, int overrideTimeZoneMs)
		{
			if (!PlatformSupported)
				return;

			// Asks the native layer to log to Unity only when running inside the macOS or Windows
			// editor; otherwise 0 is passed.
			int logToUnity = 0;
			if (Application.platform == RuntimePlatform.OSXEditor ||
				Application.platform == RuntimePlatform.WindowsEditor)
				logToUnity = 1;

			NativeMethodsHelper.Instance.GameBoost_Unity_Init(logToUnity);

			// On Android and iPhone none of the platform, language, country or time zone values
			// below are sent from C#.
			if (Application.platform != RuntimePlatform.Android &&
				Application.platform != RuntimePlatform.IPhonePlayer)
			{
				string platformOSVersion = Environment.OSVersion.Version.ToString();
				// Install time is always sent as 0 and the store as an empty string from this code
				// path.
				long platformInstallTime = 0;
				string platformStore = string.Empty;

				int displayWidth = 0;
				int displayHeight = 0;

				// Width and height are maximised independently, so the pair may not be a real
				// mode. For example, modes of 1920x1080 and 1280x1440 give 1920x1440. If the list
				// is empty, both values stay 0.
				Resolution[] resolutions = Screen.resolutions;
				
				foreach (Resolution resolution in resolutions)
				{
					if (displayWidth < resolution.width)
					{
						displayWidth = resolution.width;
					}
					if (displayHeight < resolution.height)
					{
						displayHeight = resolution.height;
					}
				}

				// The plugin version is the file version of the assembly containing this code,
				// read from its file on disk through Location.
				Assembly currentAssembly = Assembly.GetExecutingAssembly();
				FileVersionInfo currentAssemblyInfo = FileVersionInfo.GetVersionInfo(currentAssembly.Location);

				string platformPluginVersion = currentAssemblyInfo.FileVersion;

				NativeMethodsHelper.Instance.GameBoost_Unity_SetPlatformData(platformOSVersion, platformOSVersion.Length,
					platformStore, platformStore.Length,
					platformInstallTime, displayWidth, displayHeight,
					platformPluginVersion, platformPluginVersion.Length);

				// The country comes from the current region's Name. If that is empty, it falls
				// back to "US", so the native side always receives a non-empty country.
				string platformCountry = string.Empty;

				if (RegionInfo.CurrentRegion != null)
				{
					platformCountry = RegionInfo.CurrentRegion.Name;
				}

				if (platformCountry == string.Empty)
				{
					platformCountry = "US";
				}

				// The language code comes from the current culture, but the country part comes
				// from the region found above. For example, culture "fr" with region "CA" gives
				// "fr-CA".
				string platformLanguage = CultureInfo.CurrentCulture.TwoLetterISOLanguageName + "-" + platformCountry;
				// The UTC offset in force at the moment of the call, in milliseconds and truncated
				// to int. For example, UTC-5 gives -18000000, and UTC+5:30 gives 19800000.
				int platformTimeZoneMs = (int)TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalMilliseconds;

				NativeMethodsHelper.Instance.GameBoost_SetPlatformLanguage(platformLanguage, platformLanguage.Length);
				NativeMethodsHelper.Instance.GameBoost_SetPlatformCountry(platformCountry, platformCountry.Length);
				NativeMethodsHelper.Instance.GameBoost_SetPlatformTimeZoneMs(platformTimeZoneMs);
			}

			// Each string is passed with its Length. Directory, SKU, wtAppID and both overrides
			// are dereferenced here, so none of them may be null. The result is held back until
			// after the callback flush.
			int resultCode = NativeMethodsHelper.Instance.GameBoost_Unity_BeginSession(directory, directory.Length, SKU, SKU.Length, wtAppID, wtAppID.Length,
				overrideLanguage, overrideLanguage.Length, overrideCountry, overrideCountry.Length, overrideTimeZoneMs);

			// Only FileAccessError gets extra logging here. The same code is still thrown
			// afterward as an IOException by HandleResultCode.
			if (resultCode == (int)GameBoostPlugin.ResultCode.FileAccessError)
			{
				// This is somewhat an intentional error. Users should get this error at least once to
				// realize they need to use a valid directory.
				// This should also help with support later. Hopefully users will see the helpful context.
				UnityEngine.Debug.LogError("Could not write to path " + directory);
				UnityEngine.Debug.LogError("Please check the directory you are providing to GameBoostPlugin.Instance.BeginSession.");
				UnityEngine.Debug.LogError("It is recommended to use Application.persistentDataPath.");

				// The SD card and Development Build hints are logged only when the platform's enum
				// name is "Android".
				if (Application.platform.ToString().Equals("Android"))
				{
					UnityEngine.Debug.LogError("But please note, this location may not be writable if you have");
					UnityEngine.Debug.LogError("\"Development Build\" checked under Unity's Build Settings for");
					UnityEngine.Debug.LogError("Android. Also, in Unity's Player Settings for Android, under");
					UnityEngine.Debug.LogError("Other Settings, make sure you do not have Write Access set to");
					UnityEngine.Debug.LogError("External (SDCard). Finally, WRITE_EXTERNAL_STORAGE in your manifest");
					UnityEngine.Debug.LogError("will cause Unity to use the SD card, but this will fail if there is");
					UnityEngine.Debug.LogError("no SD card in the device.");
				}
			}

			// Flush callbacks here so that application
			// developers don't have to explicitly handle this in the future...
			// I considered using a singleton GameObject to do this on an update
			// loop and overriding that gameobject based on the current level in Unity
			// (the singleton would remain between scenes)
			// however, I think forcing the dev to flush callbacks is actually better
			// than automating it through the gameobject..
			// this way they can guarentee the current callbacks are the callbacks
			// they want -> the static gameobject approach might not be valid for the
			// current scene
			CallbackHandler.Update();

			// This comes after CallbackHandler.Update, so callbacks queued during session start
			// are dispatched even when this line throws.
			HandleResultCode(resultCode);
		}

		public void NetworkRefresh()
		{
			if (!PlatformSupported)
				return;
			
			// Like most wrappers here, this just forwards to native code and turns a failing
			// status into an exception.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_NetworkRefresh());
		}
		
		public void EndSession()
		{
			if (!PlatformSupported)
				return;

			// The native status is stored first so the callback flush below still runs before any
			// exception is thrown.
			int resultCode = NativeMethodsHelper.Instance.GameBoost_Unity_EndSession();

			// Flush callbacks here so the application developer does not need to
			// explicitly flush them - for similar reason as mentioned in BeginSession
			CallbackHandler.Update();

			// Throws only after the flush, for the same reason as in BeginSession.
			HandleResultCode(resultCode);
		}

		#region Developer-only convenience methods
		
		/// <summary>
		/// Bit values that can be combined with |. Devel_SetFlags takes an int, so a caller passes
		/// something like (int)(KGameBoostDevelFlagUseDevelopmentChannelServer |
		/// KGameBoostDevelFlagUseDevelopmentVaultServer), which is 1 | 4 = 5.
		/// </summary>
		[Flags]
		public enum EGameBoostDevelFlags
		{
			KGameBoostDevelFlagUseDevelopmentChannelServer = 1,
			KGameBoostDevelFlagUseDevelopmentNotificationServer = 2,
			KGameBoostDevelFlagUseDevelopmentVaultServer = 4,
			KGameBoostDevelFlagUseDevelopmentPRSServer = 8,
			KGameBoostDevelFlagIgnoreChannelServerSignatureCheck = 16,
			KGameBoostDevelFlagAlwaysShowInGameMessages = 32,
			KGameBoostDevelFlagSimulateByteRangeFailures = 64,
			KGameBoostDevelFlagIgnoreFileHash = 128
		};

		public enum EGameBoostNativeLogLevel
		{
			KGameBoostNativeLogLevelDisabled = 0,
			KGameBoostNativeLogLevelFatal = 1,
			KGameBoostNativeLogLevelCritical = 2,
			KGameBoostNativeLogLevelError = 3,
			KGameBoostNativeLogLevelWarning = 4,
			KGameBoostNativeLogLevelNotice = 5,
			KGameBoostNativeLogLevelInformation = 6,
			KGameBoostNativeLogLevelDebug = 7,
			KGameBoostNativeLogLevelTrace = 8
		};

		/// <summary>
		/// The int is passed to native code unchanged, so any combination of EGameBoostDevelFlags
		/// values, or any other int, reaches it as given.
		/// </summary>
		public void Devel_SetFlags(int develFlags)
		{
			if (!PlatformSupported)
				return;
			
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_Devel_SetFlags(develFlags));
		}

		/*
			debug logging values can be 	
			0 = off 
			1 = KGameBoostNativeLogLevelFatal 
			2 = KGameBoostNativeLogLevelCritical 
			3 = KGameBoostNativeLogLevelError 
			4 = KGameBoostNativeLogLevelWarning 
			5 = KGameBoostNativeLogLevelNotice 
			6 = KGameBoostNativeLogLevelInformation 
			7 = KGameBoostNativeLogLevelDebug 
			8 = KGameBoostNativeLogLevelTrace
		*/
		public void Devel_SetLogLevel(int logLevel)
		{
			if (!PlatformSupported)
				return;

			// logLevel is not range-checked here. Any rejection comes back as a native status and
			// is handled by HandleResultCode.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_Devel_SetLogLevel(logLevel));
		}

		public void Devel_LoadConfigString(string config)
		{
			if (!PlatformSupported)
				return;

			// A null config is passed along with length 0 rather than being dereferenced.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_Devel_LoadConfigString(config, config != null ? config.Length : 0));
		}

		public void Devel_LoadConfigFile(string filename)
		{
			if (!PlatformSupported)
				return;
			
			// As with the config string, a null filename is sent with length 0.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_Devel_LoadConfigFile(filename, filename != null ? filename.Length : 0));
		}

		#endregion
		
		public void SetOverrideCountry(string overrideCountry)
		{
			if (!PlatformSupported)
				return;
			
			// Null is allowed here and is sent with length 0. The native result decides whether
			// that is accepted.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_SetOverrideCountry(overrideCountry, overrideCountry != null ? overrideCountry.Length : 0));
		}

		public void SetOverrideLanguage(string overrideLanguage)
		{
			if (!PlatformSupported)
				return;
			
			// Same null handling as SetOverrideCountry: a null string goes out with length 0.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_SetOverrideLanguage(overrideLanguage, overrideLanguage != null ? overrideLanguage.Length : 0));
		}

		public void SetOverrideTimeZoneMs(int overrideTimeZoneMs)
		{
			if (!PlatformSupported)
				return;
			
			// Unlike BeginSession, this sends the offset by itself without any of the other
			// platform data.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_SetOverrideTimeZoneMs(overrideTimeZoneMs));
		}

		#region In-game messaging API

		/// <summary>
		/// Sequential with Pack = 1, so fields follow each other with no padding.
		/// Marshal.PtrToStructure and Marshal.SizeOf then read this struct at the offsets the
		/// native layout is expected to use.
		/// </summary>
		[StructLayout (LayoutKind.Sequential, Pack = 1)]
		public struct InGameMessagingMessageImage
		{
			public int width;
			public int height;
			public int backdropColorARGB;
			[MarshalAs(UnmanagedType.LPStr)]public string filename; /* only valid until GameBoost_InGameMessaging_DisplayMessage is called again or GameBoost_Free is called */
			public int filenameLength;
		}

		[StructLayout (LayoutKind.Sequential, Pack = 1)]
		public struct InGameMessagingMessage
		{
			/// <summary>
			/// Points to imageCount InGameMessagingMessageImage structs laid out one after another.
			/// InGameMessaging_GetMessageForEvent walks them using that stride.
			/// </summary>
			public IntPtr images;
			public int imageCount;
		}
		
		[StructLayout (LayoutKind.Sequential, Pack = 1)]
		public struct InGameMessagingClickResult
		{
			/// <summary>
			/// A raw ResultCode value. InGameMessaging_NotifyImageClicked passes it to
			/// HandleResultCode after the native struct has been freed.
			/// </summary>
			public int resultCode;
			
			/*
			the client should handle the following messages (regardless of the resultCode):
				
				none:
					do nothing, this is not a clickable image
				iap_transaction:
					begin an iOS in-app purchase (IAP) transaction. The action equals "iap_transaction". The data is a JSON string 
					with several fields:
					product_sku: the product SKU for the transaction
					quantity: the quantity product to purchase
					Overriding currency is not yet supported by the GameBoost plugin as this is not a default for iOS
				open_url:
					the action equals "open_url". The data is a URL to open in the device's browser.
				close:
					this message can be ignored.
			*/
			
			[MarshalAs(UnmanagedType.LPStr)]public string action; 
			/// <summary>
			/// The length fields travel alongside action and data. The fallback result built in
			/// InGameMessaging_NotifyImageClicked sets both to 0 with empty strings.
			/// </summary>
			public int actionLength;
			
			[MarshalAs(UnmanagedType.LPStr)]public string data;
			public int dataLength;
		}

		/// <summary>
		/// Returns null in two cases: when the platform is unsupported, and when the native call
		/// returns a null pointer. No status code is checked on this path.
		/// </summary>
		public InGameMessagingMessageImage[] InGameMessaging_GetMessageForEvent(string _event)
		{
			if (!PlatformSupported)
				return null;
			
			// A null event name is sent with length 0.
			IntPtr messageRaw = NativeMethodsHelper.Instance.GameBoost_InGameMessaging_GetMessageForEvent(_event, _event != null ? _event.Length : 0);
			
			if (messageRaw == IntPtr.Zero)
				return null;
			
			// Reads the head struct first to get the array pointer and the count. The image array
			// itself is read separately below.
			var messageHead = (InGameMessagingMessage)Marshal.PtrToStructure(messageRaw, typeof(InGameMessagingMessage));
			
			// An imageCount of 0 yields an empty array rather than null, so null here means only
			// "no message".
			var images = new InGameMessagingMessageImage[messageHead.imageCount];
			
			for (int i = 0; i < messageHead.imageCount; i++)
			{
				// Each image's address is the array start plus i times the struct size. In a
				// 64-bit process, Pack = 1 gives 4+4+4+8+4 = 24 bytes, so image 2 starts 48 bytes
				// after images. The arithmetic uses ToInt64 so the sum does not overflow int.
				IntPtr imageStart = new IntPtr(messageHead.images.ToInt64() + (long)Marshal.SizeOf(typeof(InGameMessagingMessageImage)) * i);
				
				images[i] = (InGameMessagingMessageImage)Marshal.PtrToStructure(imageStart, typeof(InGameMessagingMessageImage));
			}
			
			return images;
		}

		public InGameMessagingClickResult InGameMessaging_NotifyImageClicked(int imageIndex, int imageX, int imageY)
		{
			// This default carries InvalidRequest with empty strings. It is returned without
			// throwing when the platform is unsupported or the native call gives no result.
			InGameMessagingClickResult clickResult;
			clickResult.resultCode = (int)ResultCode.InvalidRequest;
			clickResult.action = "";
			clickResult.actionLength = 0;
			clickResult.data = "";
			clickResult.dataLength = 0;

			if (!PlatformSupported)
				return clickResult;
			
			IntPtr clickResultRaw = NativeMethodsHelper.Instance.GameBoost_InGameMessaging_NotifyImageClicked(imageIndex, imageX, imageY);
			
			// A null native result is not passed to HandleResultCode, so the caller sees
			// InvalidRequest in resultCode rather than an exception.
			if (clickResultRaw == IntPtr.Zero)
				return clickResult;
			
			clickResult = (InGameMessagingClickResult)Marshal.PtrToStructure(clickResultRaw, typeof(InGameMessagingClickResult));

			// The native result is freed after it has been marshalled and before HandleResultCode
			// runs. That way a throwing result code cannot skip the free.
			NativeMethodsHelper.Instance.GameBoost_InGameMessaging_FreeClickResult(clickResultRaw);
			
			// BadClick returns normally here, so the caller receives the struct with that code.
			// NoMessage throws a plain Exception instead.
			HandleResultCode(clickResult.resultCode);
			
			return clickResult;
		}

		public void InGameMessaging_NotifyMessageClosed()
		{
			if (!PlatformSupported)
				return;
			
			// Forwards the close notification and raises any failing status.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_InGameMessaging_NotifyMessageClosed());
		}
		#endregion

		#region Person Routing System API

		/// <summary>
		/// Integer principal types sent to GameBoost_PRS_Auth. AsyncUpdatePRSProfile also takes the
		/// principal type as a plain int.
		/// </summary>
		public enum PRSPrincipalType
		{
			PRS_FACEBOOK_AUTH = 1,
			PRS_EMAIL_AUTH = 2,
			PRS_USERNAME_AUTH = 3,
			PRS_ANONYMOUS_AUTH = 4
		};

		public void AsyncPRSAuthWithUsername(string prsNamespace, string username, string password)
		{
			if (!PlatformSupported)
				return;
			
			// Username and password may be null; they are then sent with length 0. prsNamespace is
			// dereferenced for its Length.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_PRS_Auth(prsNamespace, prsNamespace.Length, (int)PRSPrincipalType.PRS_USERNAME_AUTH,
				username, username != null ? username.Length : 0, password, password != null ? password.Length : 0));
		}

		public void AsyncPRSAuthWithEmail(string prsNamespace, string email, string password)
		{
			if (!PlatformSupported)
				return;
			
			// Only the password gets the null-to-zero-length treatment here. Email and
			// prsNamespace are dereferenced for their Length.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_PRS_Auth(prsNamespace, prsNamespace.Length, (int)PRSPrincipalType.PRS_EMAIL_AUTH,
				email, email.Length, password, password != null ? password.Length : 0));
		}

		public void AsyncPRSAuthWithFacebook(string prsNamespace, string facebookId, string facebookAuthToken)
		{
			if (!PlatformSupported)
				return;
			
			// All three strings are dereferenced for their Length, with no null handling.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_PRS_Auth(prsNamespace, prsNamespace.Length,
				(int)PRSPrincipalType.PRS_FACEBOOK_AUTH, facebookId, facebookId.Length, facebookAuthToken, facebookAuthToken.Length));
		}

		public void AsyncPRSAuthAnonymously(string prsNamespace)
		{
			if (!PlatformSupported)
				return;
			
			// The anonymous variant sends empty principal and password strings with length 0.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_PRS_Auth(prsNamespace, prsNamespace.Length, 
				(int)PRSPrincipalType.PRS_ANONYMOUS_AUTH, string.Empty, 0, string.Empty, 0));
		}

		public void AsyncUpdatePRSProfile(string prsNamespace, string prsAuthToken, int principalType, string principal, string password)
		{
			if (!PlatformSupported)
				return;

			// principalType is passed as given. Callers normally cast a PRSPrincipalType value, as
			// the auth methods above do. Only the password may be null.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_PRS_Update_Profile(prsNamespace, prsNamespace.Length,
				prsAuthToken, prsAuthToken.Length, principalType, principal, principal.Length,
				password, password != null ? password.Length : 0));
		}

		// This method has a synchronous code path in the native C++ GameBoostPlugin code.
		// You should probably make this call asynchronously from within C#.
		public long GetPRSPlayerId(string prsAuthToken)
		{
			if (!PlatformSupported)
				return 0;

			long playerId;
			// If HandleResultCode throws, no id is returned. On success, the value is whatever the
			// native call wrote to playerId. An unsupported platform returns 0 without calling
			// native code.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_PRS_GetPlayerId(prsAuthToken, prsAuthToken.Length, out playerId));
			return playerId;
		}
		#endregion

		#region Vault API

		public void AsyncGetVaultInventory(string prsAuthToken)
		{
			if (!PlatformSupported)
				return;
			
			// Returns nothing here beyond the status check, like every vault wrapper below.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_Vault_AsyncGetInventory(prsAuthToken, prsAuthToken.Length));			
		}

		public void AsyncRedeemIAPReceiptWithVault(string prsAuthToken, string provider, string receipt, string signature)
		{
			if (!PlatformSupported)
				return;
			
			// All four strings are dereferenced for their Length.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_Vault_AsyncRedeemIAPReceipt(prsAuthToken, prsAuthToken.Length,
				provider, provider.Length, receipt, receipt.Length, signature, signature.Length));
		}

		public void AsyncSetVaultStringValue(string itemKey, string newValue)
		{
			// The two-argument overload forwards -1 as currentItemVersion. The number and
			// decrement overloads do the same.
			AsyncSetVaultStringValue(itemKey, newValue, -1);
		}

		public void AsyncSetVaultStringValue(string itemKey, string newValue, int currentItemVersion)
		{
			if (!PlatformSupported)
				return;
			
			// Both itemKey and newValue must be non-null, since their Length is read.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_Unity_SetVaultStringValue(itemKey, itemKey.Length, newValue, newValue.Length, currentItemVersion));
		}

		public void AsyncSetVaultNumberValue(string itemKey, long newValue)
		{
			AsyncSetVaultNumberValue(itemKey, newValue, -1);
		}

		public void AsyncSetVaultNumberValue(string itemKey, long newValue, int currentItemVersion)
		{
			if (!PlatformSupported)
				return;
			
			// The number is passed as a long, with no string length for the value.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_Unity_SetVaultNumberValue(itemKey, itemKey.Length, newValue, currentItemVersion));
		}

		public void AsyncDecrementVaultValue(string itemKey, long byAmount)
		{
			AsyncDecrementVaultValue(itemKey, byAmount, -1);
		}

		public void AsyncDecrementVaultValue(string itemKey, long byAmount, int currentItemVersion)
		{
			if (!PlatformSupported)
				return;
			
			// byAmount is forwarded unchanged; no sign or range check happens here.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_Unity_DecrementVaultValue(itemKey, itemKey.Length, byAmount, currentItemVersion));
		}

		public void AsyncGetVaultBlobKeys(string prsAuthToken)
		{
			if (!PlatformSupported)
				return;
			
			// Only the auth token is sent; there is no item key.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_Vault_AsyncGetBlobKeys(prsAuthToken, prsAuthToken.Length));
		}

		public void AsyncGetVaultBlob(string prsAuthToken, string itemKey)
		{
			if (!PlatformSupported)
				return;
			
			// Both the token and itemKey are dereferenced for their Length.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_Vault_AsyncGetBlob(prsAuthToken, prsAuthToken.Length, itemKey, itemKey.Length));
		}

		public void AsyncSetVaultBlob(string prsAuthToken, string itemKey, string itemValue)
		{
			// Forwards -1 as currentItemVersion, matching the other short vault overloads.
			AsyncSetVaultBlob(prsAuthToken, itemKey, itemValue, -1);
		}

		public void AsyncSetVaultBlob(string prsAuthToken, string itemKey, string itemValue, int currentItemVersion)
		{
			if (!PlatformSupported)
				return;
			
			// The blob travels as a string with its Length, so the native side receives its length
			// in UTF-16 characters.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_Vault_AsyncSetBlob(prsAuthToken, prsAuthToken.Length, itemKey, itemKey.Length,
				itemValue, itemValue.Length, currentItemVersion));
		}

		#endregion
		#region Notification API

		public void AsyncRegisterForNotifications(string[] notificationTypes)
		{
			if (!PlatformSupported)
				return;
			
			// The types array becomes a comma-terminated list before being sent, and its length
			// comes from that joined string.
			string delimitedTypes = ToCommaDelimitedString(notificationTypes);
			
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_Unity_RegisterForNotifications(delimitedTypes, delimitedTypes.Length));
		}

		public void AsyncUnregisterFromNotifications(string[] notificationTypes)
		{
			if (!PlatformSupported)
				return;
			
			string delimitedTypes = ToCommaDelimitedString(notificationTypes);
			
			// Uses the same comma-terminated encoding as registration.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_Unity_UnregisterFromNotifications(delimitedTypes, delimitedTypes.Length));
		}

		public void AsyncSetNotificationTypes(string[] notificationTypes)
		{
			if (!PlatformSupported)
				return;
			
			string delimitedTypes = ToCommaDelimitedString(notificationTypes);
			
			// Uses the same comma-terminated encoding as the other two notification calls.
			HandleResultCode(NativeMethodsHelper.Instance.GameBoost_Unity_SetNotificationTypes(delimitedTypes, delimitedTypes.Length));
		}
		#endregion

		/// <summary>
		/// {"a","b"} becomes "a,b," and an empty array becomes ",". A null element joins as an
		/// empty item, so {"a",null} gives "a,,".
		/// </summary>
		private static string ToCommaDelimitedString(string[] strings)
		{
			// The API expects a comma after the last item...
			return string.Join(",", strings, 0, strings.Length) + ",";
		}

		// Provide exceptions on errors.
		internal static void HandleResultCode(int resultCodeInt)
		{
			// The cast keeps any integer, even one that matches no member. Such a value falls
			// through the switch to the final throw.
			var resultCode = (ResultCode)resultCodeInt;

			switch (resultCode)
			{
			// Success returns normally; every other path in this method either returns at BadClick
			// or throws.
			case ResultCode.Success:
				return;
				
				// We throw away this result code as a high level API should 
				// be able to provide a higher level result code name
			case ResultCode.OutOfRange:
				// The argument-related codes map to the standard .NET argument exception types,
				// with no parameter name attached.
				throw new ArgumentOutOfRangeException();
				
			case ResultCode.NullArgument:
				throw new ArgumentNullException();
				
			case ResultCode.InvalidArgument:
				throw new ArgumentException("Invalid argument");
				
			case ResultCode.BadString:
				throw new ArgumentException("Bad string");
				
			// Session-state codes become InvalidOperationException, so callers can catch them
			// apart from argument and I/O errors.
			case ResultCode.NotBegun:
				throw new InvalidOperationException("Not begun");
				
			case ResultCode.AlreadyBegun:
				throw new InvalidOperationException("Already begun");
				
			// These two codes have no closer .NET type, so they throw GameBoostException, which
			// keeps the original code in ResultCode.
			case ResultCode.NotAllowed:
			case ResultCode.TooMuchData:
				throw new GameBoostPlugin.GameBoostException(resultCode);
				
			// File, cache and network failures map to IOException, so one catch for IOException
			// covers all of them.
			case ResultCode.FileAccessError:
				throw new IOException("File access error");
				
			case ResultCode.CorruptCache:
				throw new IOException("Corrupt GameBoost cache");
				
			case ResultCode.OldCache:
				throw new IOException("Old GameBoost cache");
				
			// Vault failures are raised as ArgumentException, not as GameBoostException.
			case ResultCode.NoSuchVaultRecord:
				throw new ArgumentException("No such vault record");
				
			case ResultCode.VaultNotInitialized:
				throw new ArgumentException("Vault not initialized");
				
			// NoMessage is raised as a plain Exception with a fixed message.
			case ResultCode.NoMessage:
				throw new Exception("A click was submitted, but there is no message being displayed");

			// BadClick is the only failure code that returns normally.
			// InGameMessaging_NotifyImageClicked relies on this to hand the click result back to
			// its caller.
			case ResultCode.BadClick:
				return;
				
			case ResultCode.UnknownNetworkError:
				throw new IOException("Unknown network error");
				
			case ResultCode.UnknownDNSError:
				throw new IOException("Unknown DNS error");
				
			case ResultCode.HTTPError:
				throw new IOException("Unknown HTTP error");
			case ResultCode.InvalidAddress:
				throw new IOException("Invalid address");
			case ResultCode.InvalidSocket:
				throw new IOException("Invalid socket");
			case ResultCode.ConnectionAborted:
				throw new IOException("Connection aborted");
			case ResultCode.ConnectionRefused:
				throw new IOException("Connection refused");
			case ResultCode.HostNotFound:
				throw new IOException("Host not found");
			case ResultCode.NoAddressFound:
				throw new IOException("No address not found");
			case ResultCode.NetworkInterfaceNotFound:
				throw new IOException("Network interface not found");
			case ResultCode.MalformedHTTPMessage:
				throw new IOException("Malformed HTTP message");
			case ResultCode.MalformedMultipartMessage:
				throw new IOException("Malformed HTTP multipart message");
			case ResultCode.WebsocketError:
				throw new IOException("Websocket error");
			}
			
			// Every code not matched above reaches this line. That includes UnknownError,
			// InvalidAuth, UsernameAlreadyRegistered, InvalidRequest, DataAbsent, EmptyCache,
			// NoCacheFile, CacheFileError, ServerCorrupt, ConnectionReset and any undeclared
			// integer, each of which throws GameBoostException carrying the code.
			throw new GameBoostPlugin.GameBoostException(resultCode);
		}
	}
}
