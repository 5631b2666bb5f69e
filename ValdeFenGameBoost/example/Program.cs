// The plugin's example: begins a session on the engine stand-in, uses each of the plugin's jobs once and prints
// what comes back through its events, then makes one mistake that the plugin checks and prints the error.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ValdeFen.GameBoost;
using ValdeFen.GameBoost.MiniJSON;

static class Program
{
	const string Host = "localhost";   // the multiplayer server: this machine
	const int Port = 8765;

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			EngineDriver.Frame(1f / 60);   // the callback handler's Update hands on the native callbacks
	}

	static string gameId;

	static void PollMultiplayer()
	{
		for (string json; (json = GameBoostMultiplayerPlugin.Instance.GetEvent()) != null; )
		{
			MultiplayerResponse response = MultiplayerResponse.Deserialize(json);
			if (response is GameCommandResponse command)
			{
				gameId = command.GameInstanceId;
				Console.WriteLine("game " + gameId + ", request " + command.RequestMessageId + ": " + string.Join(" ", command.Messages.ConvertAll(m => Json.Serialize(m.GameData))));
			}
			else if (response is GetGameSummariesResponse summaries)
				foreach (GameSummary s in summaries.Summaries)
					Console.WriteLine("summary of " + s.GameInstanceId + ": " + Json.Serialize(s.GameData) + ", players " + string.Join(",", s.PlayerIds) + ", current " + s.CurrentPlayerId);
			else
				Console.WriteLine("multiplayer error " + response);
		}
	}

	static void Main()
	{
		EngineDriver.PersistentDataPath = Directory.CreateTempSubdirectory("gameboost-example").FullName;
		GameBoostPlugin plugin = GameBoostPlugin.Instance;
		GameBoostCallbackHandler events = plugin.CallbackHandler;
		var players = new List<long>();
		var tokens = new List<string>();

		events.SecureConfigsFoundEvent += (net, values) => { foreach (var c in values) Console.WriteLine("secure config " + c.Key + " = " + c.Value); };
		events.AppVersionFoundEvent += (net, installed, best, url, store) => Console.WriteLine("app version " + installed + ", best " + best + " from " + store + " at " + url);
		events.AdvertisingIDFoundEvent += id => Console.WriteLine("advertising id " + id);
		events.PRSAuthSuccessEvent += (id, token) => { players.Add(id); tokens.Add(token); Console.WriteLine("signed in: player " + id + ", token " + token); };
		events.VaultInventoryUpdatedEvent += (net, values) =>
		{
			foreach (var v in values)
				Console.WriteLine("vault item " + v.key + " = " + (v.valueLong.HasValue ? v.valueLong.ToString() : v.valueString) + " (version " + v.version + ")");
		};
		events.VaultBlobSetEvent += key => Console.WriteLine("blob set: " + key);
		events.VaultBlobKeysRetrievedEvent += keys => Console.WriteLine("blob keys: " + string.Join(", ", keys));
		events.VaultBlobRetrievedEvent += (key, value, version) => Console.WriteLine("blob " + key + " = " + value + " (version " + version + ")");
		events.VaultIapReceiptErrorEvent += (fromNetwork, code) => Console.WriteLine("IAP receipt refused: " + (GameBoostPlugin.ResultCode)code);
		events.PushNotificationReceivedEvent += (id, title, message, data, json) => Console.WriteLine("push notification " + id + ": " + title + " - " + message + " [" + data + "]");
		events.LocalNotificationReceivedEvent += (document, json) => Console.WriteLine("local notification " + document + ": " + json);

		plugin.BeginSession(Application.persistentDataPath, "example-app", "com.example.game");

		plugin.AsyncPRSAuthWithUsername("example", "alice", "secret");
		plugin.AsyncPRSAuthWithUsername("example", "bob", "secret");
		Frames(1);
		string token = tokens[0];
		Console.WriteLine("player id of the token: " + plugin.GetPRSPlayerId(token));

		plugin.AsyncGetVaultInventory(token);
		plugin.AsyncSetVaultNumberValue("chips", 1000);
		plugin.AsyncDecrementVaultValue("chips", 250);
		plugin.AsyncSetVaultBlob(token, "save", "{\"level\":3}");
		plugin.AsyncGetVaultBlobKeys(token);
		plugin.AsyncGetVaultBlob(token, "save");
		plugin.AsyncRedeemIAPReceiptWithVault(token, "google", "receipt-1", "signature-1");
		plugin.AsyncRegisterForNotifications(new[] { "bonus", "news" });
		Frames(1);

		var messages = new GameObject("InGameMessages").AddComponent<InGameMessageHelper>();
		messages.MessageDisplayed += () => Console.WriteLine("in-game message displayed");
		messages.ActionSelected += (action, data) => Console.WriteLine("in-game message clicked: " + action + " " + data);
		messages.MessageClosed += () => Console.WriteLine("in-game message closed");
		messages.NotifyEventOccurred("sale");
		Frames(2);
		EngineDriver.Tap(Screen.width / 2, Screen.height / 2);
		Frames(90);

		// The server's content changes during the session: a refresh fetches it again.
		plugin.Devel_LoadConfigString("config sc-offers {\"launches_per_offer\": \"3\"}\nappversion 1.1 GOOGLE market://details?id=com.example.game");
		plugin.NetworkRefresh();
		Frames(1);

		GameBoostMultiplayerPlugin multiplayer = GameBoostMultiplayerPlugin.Instance;
		multiplayer.Init(Host, Port, token);
		var bob = new GameBoostMultiplayerPlugin.PlayerReference { PrincipalType = (int)GameBoostPlugin.PRSPrincipalType.PRS_USERNAME_AUTH, Principal = "bob", PrincipalLength = 3 };
		multiplayer.AsyncCreateGame(IdentityGame.Serialize(
			new IdentityGame.SetState(new Dictionary<string, object> { { "board", "........." } }),
			new IdentityGame.SetGameSummary(new Dictionary<string, object> { { "turn", 1 } }, players, players[0]),
			new IdentityGame.GetState()), new[] { bob });
		PollMultiplayer();
		multiplayer.StartListeningToInstance(gameId);
		multiplayer.AsyncGameAction(IdentityGame.Serialize(
			new IdentityGame.UpdateState("", new Dictionary<string, object> { { "board", "x........" } }),
			new IdentityGame.SetGameSummary(new Dictionary<string, object> { { "turn", 2 } }, players, players[1]),
			new IdentityGame.SendMessages(new List<long> { players[1] }, new List<Dictionary<string, object>> { new Dictionary<string, object> { { "text", "your move" } } }),
			new IdentityGame.GetState()), gameId);
		multiplayer.AsyncGetGameSummaries();
		PollMultiplayer();
		multiplayer.Shutdown();

		try
		{
			multiplayer.Init(Host, Port, "");
		}
		catch (ArgumentException e)
		{
			Console.WriteLine("error: " + e.Message);
		}
		plugin.EndSession();
	}
}
