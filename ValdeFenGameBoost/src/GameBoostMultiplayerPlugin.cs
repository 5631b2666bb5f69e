using System;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

namespace ValdeFen.GameBoost
{
    /// <summary>
    /// Class that exposes the features of the GameBoost Multiplayer Plugin
    /// </summary>
    public class GameBoostMultiplayerPlugin
    {
        private GameBoostMultiplayerPlugin()
        {
        }

        /// <summary>
        /// Returns the singleton instance of the plugin
        /// </summary>
        public static GameBoostMultiplayerPlugin Instance
        {
            get { return _singleton; }
        }

        /// <summary>
        /// Initializes the plugin to prepare for polling events, etc
        /// </summary>
        /// <param name="hostname">Hostname for the GameBoost Multiplayer API</param>
        /// <param name="port">Port to use to connect to the GameBoost Multiplayer API</param>
        /// <param name="prsAuthToken">GameBoost PrsAuthToken for this user</param>
        public void Init(string hostname, int port, string prsAuthToken)
        {
            if (!PlatformSupported)
                return;

            if (string.IsNullOrEmpty(prsAuthToken))
                throw new System.ArgumentException("The argument is null or empty", "prsAuthToken");

            _systemHandle = NativeMethodsHelper.Instance.GameBoost_Multiplayer_Init(hostname, hostname.Length, port, prsAuthToken, prsAuthToken.Length);
        }

        /// <summary>
        /// Tells the plugin to start watching a game instance for events
        /// </summary>
        /// <param name="gameInstanceId">GameInstanceId to start watching</param>
        public void StartListeningToInstance(string gameInstanceId)
        {
            if (!PlatformSupported)
                return;

            CheckInitialized();

            GameBoostPlugin.HandleResultCode(NativeMethodsHelper.Instance.GameBoost_Multiplayer_StartListeningToInstance(_systemHandle, gameInstanceId, gameInstanceId != null ?
                gameInstanceId.Length : 0));
        }

        /// <summary>
        /// A poll returns an event in json notification format. If there are no events to return, null is returned.
        /// </summary>
        /// <returns>Event in json notification format</returns>
        public string GetEvent()
        {
            if (!PlatformSupported)
                return null;

            CheckInitialized();

            IntPtr pEvent = NativeMethodsHelper.Instance.GameBoost_Multiplayer_Poll(_systemHandle);

            //if we received an event
            if (pEvent != IntPtr.Zero)
            {
                int eventSize;
                IntPtr pEventInJson;
                int resultCode = NativeMethodsHelper.Instance.GameBoost_Multiplayer_GetEventAsJSON(pEvent, out pEventInJson, out eventSize);
                GameBoostPlugin.HandleResultCode(resultCode);

                if (resultCode == (int)GameBoostPlugin.ResultCode.Success)
                {
                    return Marshal.PtrToStringAnsi(pEventInJson);
                }
            }

            return null;
        }

        /// <summary>
        /// Calls GameBoost_Multiplayer_Free for cleanup
        /// </summary>
        public void Shutdown()
        {
            if (!PlatformSupported)
                return;

            NativeMethodsHelper.Instance.GameBoost_Multiplayer_Free(_systemHandle);
            _systemHandle = IntPtr.Zero;
        }

        /// <summary>
        /// Asynchronously creates a game to register with the GameBoost Multiplayer API
        /// </summary>
        /// <param name="jsonGameData">A json string containing the data</param>
        /// <param name="otherPlayers">Other players in the multiplayer game</param>
        /// <returns>OperationId to check for completion</returns>
        public int AsyncCreateGame(string jsonGameData, PlayerReference[] otherPlayers)
        {
            if (otherPlayers == null)
                throw new System.ArgumentNullException("otherPlayers");

            if (!PlatformSupported)
                return 0;

            CheckInitialized();

            byte[] gameData = Encoding.UTF8.GetBytes(jsonGameData);
            IntPtr pBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(PlayerReference)) * otherPlayers.Length);
            IntPtr[] ptrs = MarshalPlayerReferences(otherPlayers, pBuffer);

            try
            {
                int operationId = 0;
                GameBoostPlugin.HandleResultCode(NativeMethodsHelper.Instance.GameBoost_Multiplayer_AsyncCreateGame(_systemHandle, gameData, 
                    gameData.Length, otherPlayers.Length, ptrs, out operationId));

                return operationId;
            }
            finally
            {
                // Release the memory we allocated for MarshalPlayerReferences: each structure's
                // string copy, then the buffer.  We need to do this afterward as the API makes a
                // copy of the data.
                foreach (IntPtr ptr in ptrs)
                    Marshal.DestroyStructure(ptr, typeof(PlayerReference));
                Marshal.FreeHGlobal(pBuffer);
            }
        }

        /// <summary>
        /// Sends a game action to the server asynchronously
        /// </summary>
        /// <param name="jsonGameData">json string containing the data</param>
        /// <param name="gameInstanceId">GameInstanceId that the game action occurred in</param>
        /// <returns>OperationId to check for completion</returns>
        public int AsyncGameAction(string jsonGameData, string gameInstanceId)
        {
            if (!PlatformSupported)
                return 0;

            CheckInitialized();

            int operationId = 0;

            byte[] gameData = Encoding.UTF8.GetBytes(jsonGameData);

            GameBoostPlugin.HandleResultCode(NativeMethodsHelper.Instance.GameBoost_Multiplayer_AsyncGameAction(_systemHandle, gameData, 
                    gameData.Length, gameInstanceId, gameInstanceId.Length, out operationId));

            return operationId;
        }

        /// <summary>
        /// Call to asynchronously retrieve the game summaries.
        /// When the result is complete, it will be sent as an event through the poll
        /// </summary>
        public void AsyncGetGameSummaries()
        {
            if (!PlatformSupported)
                return; 
            
            CheckInitialized();

            GameBoostPlugin.HandleResultCode(NativeMethodsHelper.Instance.GameBoost_Multiplayer_AsyncGetGameSummaries(_systemHandle));
        }

        private static IntPtr[] MarshalPlayerReferences(PlayerReference[] players, IntPtr pBuffer)
        {
            IntPtr[] ptrs = new IntPtr[players.Length];

            for (int i = 0; i < players.Length; ++i)
            {
                // Compute the location of the structure in the buffer we've allocated
                ptrs[i] = new IntPtr(pBuffer.ToInt64() + Marshal.SizeOf(typeof(PlayerReference)) * i);

                // Copy the PlayerReference into the allocated buffer
                Marshal.StructureToPtr(players[i], ptrs[i], false);
            }

            return ptrs;
        }

        private bool PlatformSupported { get { return GameBoostPlugin.PlatformSupported; } }
        private void CheckInitialized() { if (_systemHandle == IntPtr.Zero) throw new System.InvalidOperationException("Not initialized"); }

        private System.IntPtr _systemHandle = System.IntPtr.Zero;

        private static GameBoostMultiplayerPlugin _singleton = new GameBoostMultiplayerPlugin();

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct PlayerReference
        {
            public int PrincipalType;
            public int PrincipalLength;
            [MarshalAs(UnmanagedType.LPStr)]
            public string Principal;
        }
    }
};
