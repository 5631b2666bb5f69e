/*
 * Tests check the plugin's parts that run without a device: multiplayer responses read by msgType,
 * IdentityGame commands written as JSON, JsonSecureConfig keeping or replacing configs, callback
 * handler dispatch to events, and mapping of result codes to exceptions. The class inherits
 * TestScene, whose constructor gives each test a fresh scene and temp data path, ends any open
 * session and captures console output, so tests run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ValdeFen.GameBoost;
using ValdeFen.GameBoost.MiniJSON;
using Xunit;

public class PluginTests : TestScene
{
	[Fact]
	public void MultiplayerResponseReadsEachMessageType()
	{
		// msgType 5 picks GameCommandResponse; protocol, msgId and giid fill ProtocolVersion,
		// RequestMessageId and GameInstanceId.
		var command = (GameCommandResponse)MultiplayerResponse.Deserialize(
			"{\"msgType\":5,\"protocol\":2,\"gameInstanceId\":\"g1\",\"msgId\":7,\"messages\":[{\"giid\":\"g1\",\"timestamp\":99,\"isBroadcast\":true,\"gameData\":{\"move\":\"e4\"}}]}");
		Assert.Equal(2, command.ProtocolVersion);
		Assert.Equal("g1", command.GameInstanceId);
		Assert.Equal(7, command.RequestMessageId);
		Assert.True(command.Messages[0].IsBroadcast);
		Assert.Equal(99, command.Messages[0].Timestamp);
		Assert.Equal("e4", command.Messages[0].GameData["move"]);

		// msgType 6 yields an ExceptionResponse whose ToString lists code and description in
		// braces.
		var error = (ExceptionResponse)MultiplayerResponse.Deserialize("{\"msgType\":6,\"protocol\":2,\"code\":\"NoGame\",\"description\":\"unknown game\"}");
		Assert.Equal("{code=NoGame,description=unknown game}", error.ToString());

		var mailbox = (CheckMailboxResponse)MultiplayerResponse.Deserialize("{\"msgType\":8,\"protocol\":2}");
		// A mailbox response with no messages key still yields an empty list, not null.
		Assert.Empty(mailbox.Messages);

		var summaries = (GetGameSummariesResponse)MultiplayerResponse.Deserialize(
			"{\"msgType\":10,\"protocol\":2,\"summaries\":[{\"giid\":\"g1\",\"gameData\":{\"turn\":3},\"currentPlayer\":12,\"playerList\":[11,12]}]}");
		GameSummary summary = summaries.Summaries[0];
		Assert.Equal("g1", summary.GameInstanceId);
		Assert.Equal(12, summary.CurrentPlayerId);
		Assert.Equal(new List<long> { 11, 12 }, summary.PlayerIds);
		// MiniJSON reads whole numbers as long, so the expected value must be 3L; an int 3 would
		// not be equal.
		Assert.Equal(3L, summary.GameData["turn"]);
	}

	[Fact]
	public void MultiplayerResponseRefusesAnUnknownTypeAndSkipsEmptyText()
	{
		// Assert.Throws wants the exact type, so the unknown msgType must raise a plain Exception,
		// not a subclass.
		var e = Assert.Throws<Exception>(() => MultiplayerResponse.Deserialize("{\"msgType\":3,\"protocol\":2}"));
		Assert.Equal("Invalid message type: 3", e.Message);
		// Empty text gives null instead of throwing.
		Assert.Null(MultiplayerResponse.Deserialize(""));
	}

	[Fact]
	public void IdentityGameSerializesEachCommand()
	{
		// Each command writes a cmdType equal to its class name, in the order given.
		string json = IdentityGame.Serialize(
			new IdentityGame.GetState(),
			new IdentityGame.SetState(new Dictionary<string, object> { { "board", "x o" } }),
			new IdentityGame.UpdateState("board", new Dictionary<string, object> { { "cell", 4 } }),
			new IdentityGame.SetGameSummary(new Dictionary<string, object> { { "turn", 1 } }, new List<long> { 11, 12 }, 12),
			new IdentityGame.SendMessages(new List<long> { 11 }, new List<Dictionary<string, object>> { new Dictionary<string, object> { { "text", "hi \"you\"" } } }),
			new IdentityGame.SendNotifications(new List<long> { 12 }, new List<Dictionary<string, object>>()),
			new IdentityGame.GameOver());

		// The JSON is parsed back rather than compared as text, so key order and spacing don't
		// matter.
		var cmds = (List<object>)((Dictionary<string, object>)Json.Deserialize(json))["cmds"];
		Assert.Equal(new[] { "GetState", "SetState", "UpdateState", "SetGameSummary", "SendMessages", "SendNotifications", "GameOver" },
			cmds.ConvertAll(c => (string)((Dictionary<string, object>)c)["cmdType"]));
		var update = (Dictionary<string, object>)cmds[2];
		Assert.Equal("board", update["query"]);
		Assert.Equal(4L, ((Dictionary<string, object>)update["newVal"])["cell"]);
		var summary = (Dictionary<string, object>)cmds[3];
		Assert.Equal(new List<object> { 11L, 12L }, summary["playerList"]);
		Assert.Equal(12L, summary["currentPlayer"]);
		var messages = (List<object>)((Dictionary<string, object>)cmds[4])["messages"];
		// The quotes inside the message text survive the round trip, so the writer must escape
		// them.
		Assert.Equal("hi \"you\"", ((Dictionary<string, object>)messages[0])["text"]);
	}

	[Fact]
	public void JsonSecureConfigKeepsDefaultsUntilAValidUpdate()
	{
		// Defaults are JSON strings per key, parsed when GetConfig is called.
		var config = new JsonSecureConfig(new Dictionary<string, string> { { "sc-skus", "{\"gp_skus\":[\"a\"]}" } });
		Assert.Equal(new List<object> { "a" }, config.GetConfig("sc-skus")["gp_skus"]);

		// An update is a values array of one-key objects, each value itself a JSON string, hence
		// the double escaping.
		config.OnSecureConfigsFound("{\"values\":[{\"sc-skus\":\"{\\\"gp_skus\\\":[\\\"b\\\",\\\"c\\\"]}\"},{\"sc-offers\":\"{\\\"offer_sku\\\":\\\"x\\\"}\"}]}");
		Assert.Equal(new List<object> { "b", "c" }, config.GetConfig("sc-skus")["gp_skus"]);
		Assert.Equal("x", config.GetConfig("sc-offers")["offer_sku"]);

		// One config that does not parse drops the whole update.
		config.OnSecureConfigsFound("{\"values\":[{\"sc-offers\":\"{\\\"offer_sku\\\":\\\"y\\\"}\"},{\"sc-skus\":\"\"}]}");
		// The offer stays x, not y, because the empty sc-skus entry failed to parse.
		Assert.Equal("x", config.GetConfig("sc-offers")["offer_sku"]);
		// A key with neither default nor update gives null.
		Assert.Null(config.GetConfig("sc-version"));

		// Errors leave the current configs in place, with fromNetwork 0 or 1.
		config.OnSecureConfigError("{\"fromNetwork\":0,\"resultCode\":69634}");
		config.OnSecureConfigError("{\"fromNetwork\":1,\"resultCode\":2}");
		Assert.Equal("x", config.GetConfig("sc-offers")["offer_sku"]);
	}

	/// <summary>
	/// GetMethod with a type list finds only a public method taking one string; a wrong name gives
	/// null and then a NullReferenceException.
	/// </summary>
	static void Call(GameBoostCallbackHandler handler, string method, string json)
	{
		// As GameBoostCallbackHandler.Update dispatches a native "Method:json" message.
		typeof(GameBoostCallbackHandler).GetMethod(method, new[] { typeof(string) }).Invoke(handler, new object[] { json });
	}

	[Fact]
	public void CallbackHandlerTurnsAReceiptRedemptionIntoItsEvent()
	{
		// The handler is a component, so it is added to a GameObject in the test's fresh scene.
		var handler = new GameObject("handler").AddComponent<GameBoostCallbackHandler>();
		var seen = new List<string>();
		handler.VaultIapReceiptRedemptionEvent += () => seen.Add("redeemed");
		// The redemption callback carries no data, so an empty payload is enough.
		Call(handler, "OnVaultIapReceiptRedemption", "");
		Assert.Equal(new[] { "redeemed" }, seen);
	}

	[Fact]
	public void CallbackHandlerMarshalsAnErrorToItsEventAndSkipsAMissingHandler()
	{
		var handler = new GameObject("handler").AddComponent<GameBoostCallbackHandler>();
		var seen = new List<string>();
		// fromNetwork 1 reaches the event as the bool True, resultCode as its number.
		handler.SecureConfigErrorEvent += (net, code) => seen.Add("config " + net + " " + code);
		Call(handler, "OnSecureConfigError", "{\"fromNetwork\":1,\"resultCode\":131073}");
		// With no handler of that name, nothing is added to seen and no exception escapes.
		handler.MarshalError("NoHandler", "{\"fromNetwork\":0,\"resultCode\":1}", null);
		Assert.Equal(new[] { "config True 131073" }, seen);
	}

	[Theory]
	[InlineData(GameBoostPlugin.ResultCode.OutOfRange, typeof(ArgumentOutOfRangeException))]
	[InlineData(GameBoostPlugin.ResultCode.NullArgument, typeof(ArgumentNullException))]
	[InlineData(GameBoostPlugin.ResultCode.NotAllowed, typeof(GameBoostPlugin.GameBoostException))]
	[InlineData(GameBoostPlugin.ResultCode.NoSuchVaultRecord, typeof(ArgumentException))]
	[InlineData(GameBoostPlugin.ResultCode.NoMessage, typeof(Exception))]
	[InlineData(GameBoostPlugin.ResultCode.ConnectionRefused, typeof(IOException))]
	[InlineData(GameBoostPlugin.ResultCode.UnknownServerError, typeof(GameBoostPlugin.GameBoostException))]
	public void HandleResultCodeThrowsTheMappedException(GameBoostPlugin.ResultCode code, Type expected)
	{
		// Record.Exception gives null when nothing is thrown, and Assert.IsType then fails; it
		// also wants the exact type, not a subclass.
		Exception e = Record.Exception(() => GameBoostPlugin.HandleResultCode((int)code));
		Assert.IsType(expected, e);
		// Only GameBoostException is checked for carrying the code it was raised from.
		if (e is GameBoostPlugin.GameBoostException boost)
			Assert.Equal(code, boost.ResultCode);
	}

	[Fact]
	public void HandleResultCodeLetsSuccessAndBadClickPass()
	{
		// Success and BadClick must not throw; reaching the end is the whole test.
		GameBoostPlugin.HandleResultCode((int)GameBoostPlugin.ResultCode.Success);
		GameBoostPlugin.HandleResultCode((int)GameBoostPlugin.ResultCode.BadClick);
	}
}
