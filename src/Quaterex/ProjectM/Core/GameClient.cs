using UnityEngine;
using Quaterex.ProjectM.ConfigDataLoader;
using Quaterex.ProjectM.LibClient;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.SDK;

namespace Quaterex.ProjectM.Core
{
	/// <summary>
	/// The client's root object: settings, config, the server connection and the player's context.
	/// Created on first access (TaskLauncher's start); it creates the GameClientBehaviour whose
	/// Update ticks the connection, the player context and every task each frame.
	/// </summary>
	public class GameClient
	{
		static GameClient _instance;

		public static GameClient instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new GameClient();
				}
				return _instance;
			}
		}

		GameClient()
		{
			preferences = Resources.Load<ClientPref>("ClientPref");
			GameObject go = new GameObject("GameClient");
			Object.DontDestroyOnLoad(go);
			go.AddComponent<GameClientBehaviour>();
			if (preferences != null && preferences.WorkWithPlatformSDK)
			{
				SDKManager.instance.StartInit(SDKManager.instance.FindSDKProvider());
			}
		}

		/// <summary>
		/// The settings asset, Resources/ClientPref.
		/// </summary>
		public ClientPref preferences { get; private set; }

		/// <summary>
		/// Set by ResourceManager.DealWithStreamingAssetPreProcess once the config data is loaded.
		/// </summary>
		public IConfigDataLoader configLoader { get; set; }

		/// <summary>
		/// Null until InitlizeForGameStart and again after ClearForReturnToLogin.
		/// </summary>
		public PlayerContext playerContext { get; private set; }

		public IClient serverConnection { get; set; }

		public string UserUID { get; set; }

		public string ChannelID { get; set; }

		/// <summary>
		/// The server of the last completed login; null while not logged in.
		/// </summary>
		public ServerListItem LoginServer { get; set; }

		public bool HasLogined()
		{
			return LoginServer != null;
		}

		/// <summary>
		/// Makes the player context (config must be loaded) and the server connection if missing,
		/// then prepares the context's tables.
		/// </summary>
		public bool InitlizeForGameStart()
		{
			if (configLoader == null)
			{
				return false;
			}
			if (playerContext == null)
			{
				playerContext = new PlayerContext(preferences.ClientVersion);
			}
			if (serverConnection == null)
			{
				serverConnection = CreateServerConnection();
			}
			return playerContext.InitlizeForGameStart();
		}

		/// <summary>
		/// The one place where the connection to the game server is made.
		/// </summary>
		IClient CreateServerConnection()
		{
			return new Client(playerContext, new ProtoProvider());
		}

		/// <summary>
		/// Closes the connection and drops the player context and login, so the next login starts
		/// afresh.
		/// </summary>
		public void ClearForReturnToLogin()
		{
			if (serverConnection != null)
			{
				serverConnection.Close();
				serverConnection = null;
			}
			playerContext = null;
			LoginServer = null;
		}

		internal void Tick()
		{
			if (serverConnection != null)
			{
				serverConnection.Tick();
			}
			if (playerContext != null)
			{
				playerContext.Tick();
			}
			TaskManager.instance.Tick();
		}
	}

	/// <summary>
	/// Drives the GameClient from the frame loop.
	/// </summary>
	public class GameClientBehaviour : MonoBehaviour
	{
		void Update()
		{
			GameClient.instance.Tick();
		}
	}
}
