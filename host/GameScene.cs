/*
 * The game's scene, built in code as the Unity editor would hold it: the objects the game's scripts look
 * up or are handed, their inspector values, the prefabs Game instantiates and those it loads by name.
 * Clips and sprites are blank placeholders. No game rule lives here.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using ValdeFen.GameBoost;

public static class GameScene
{
	/// <summary>The scene's roots and the clones the game makes of its prefabs, in the order the screen lists them.</summary>
	public static readonly string[] Roots = { "LoadingScreen", "UI(Clone)", "Slot(Clone)", "MessageDialog", "AwardDialog", "TimerDialog(Clone)",
		"SpecialOfferDialog(Clone)", "ChipStore", "StoreDialog" };

	static readonly string[] SymbolNames = { "CHERRY", "BAR", "SEVEN", "BELL", "HORSESHOE", "SHERIFF" };

	static List<GameObject> startActive;

	/// <summary>Loads the scene with its data in dataDir and the game-services server's content from serverData.</summary>
	public static void Build(string dataDir, string serverData)
	{
		EngineDriver.PersistentDataPath = dataDir;
		EngineDriver.PackageName = CurrentBundleIdentifier.identifier;
		EngineDriver.NewScene();
		GameBoostPlugin.Instance.Devel_LoadConfigFile(serverData);
		startActive = new List<GameObject>();

		var camera = Make("Main Camera", null, true).AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 0, -10);
		camera.orthographicSize = 5;
		camera.aspect = 16f / 9;

		Make("SFX", null, true).AddComponent<SFXPlayer>();
		GameObject music = Make("Music", null, true);
		MusicPlayList playList = music.AddComponent<MusicPlayList>();
		playList.Clips = new List<AudioClip> { new AudioClip("saloon", 30), new AudioClip("prairie", 30) };
		music.AddComponent<MusicPlayer>().PlayLists = new List<MusicPlayList> { playList };
		Make("AdManager", null, true).AddComponent<AdManager>();

		BackShade shade = Make("Shade", null, true).AddComponent<BackShade>();
		shade.gameObject.AddComponent<tk2dSprite>();

		DialogInterface chipStore = Dialog<DialogInterface>("ChipStore", shade, null, false);
		chipStore.gameObject.AddComponent<IAPDialog>();
		for (int i = 0; i < 6; i++)
			Purchase("Chips" + (i + 1), chipStore.frame).purchaseIndex = i;
		Button("CloseStore", chipStore.frame, chipStore.gameObject, "Hide");

		StoreDialog store = Dialog<StoreDialog>("StoreDialog", shade, null, true);
		store.captionTextMesh = Text("Caption", store.frame, "").GetComponent<tk2dTextMesh>();
		store.waitIndicator = Make("Spinner", store.frame, true).AddComponent<tk2dSprite>();

		MessageDialog message = Message("MessageDialog", shade, null);
		Button("OK", message.frame, message.gameObject, "Accept");
		Button("Cancel", message.frame, message.gameObject, "Reject");

		AwardDialog award = Dialog<AwardDialog>("AwardDialog", shade, null, false);
		Text("AwardTitle", award.frame, "Free Chips!");
		award.AmountContainer = Text("Amount", award.frame, "");
		Button("Collect", award.frame, award.gameObject, "Collect");

		// Resources: the bust-out timer and the special offer.
		MessageDialog timer = Message("TimerDialog", shade, EngineDriver.Prefab("TimerDialog"));
		timer.Title = "Free chips in";
		Button("RedeemButton", timer.frame, timer.gameObject, "Accept").gameObject.AddComponent<tk2dSprite>();
		Button("BuyChipsButton", timer.frame, timer.gameObject, "Reject");
		EngineDriver.RegisterPrefab("TimerDialog", timer.gameObject);
		DialogInterface offer = Dialog<DialogInterface>("SpecialOfferDialog", shade, null, true, EngineDriver.Prefab("SpecialOfferDialog"));
		Text("OfferTitle", offer.frame, "Special Offer!");
		Purchase("OfferButton", offer.frame).itemID = "com.valdefen.wildwestslots.300ksale";
		Button("CloseOffer", offer.frame, offer.gameObject, "Hide");
		EngineDriver.RegisterPrefab("SpecialOfferDialog", offer.gameObject);

		Text("LoadingText", Make("LoadingScreen", null, true).transform, "Loading...");

		Game game = Make("Game", null, true).AddComponent<Game>();
		game.SlotPrefab = SlotPrefab();
		game.UIPrefab = UIPrefab(chipStore, shade);
		game.awardDialog = award;
		game.messageDialog = message;

		// Everything is in place: the scene starts as Unity loads it.
		foreach (GameObject go in startActive)
			go.SetActive(true);
	}

	/// <summary>A small machine: five reels of three rows, five lines, five line sets and a scatter set.</summary>
	static GameObject SlotPrefab()
	{
		GameObject prefab = EngineDriver.Prefab("Slot");
		Slot slot = prefab.AddComponent<Slot>();
		int[] strip = { 0, 1, 3, 2, 0, 4, 1, 5, 3, 0, 4, 1, 2, 3, 0, 4 };
		for (int r = 0; r < 5; r++)
			slot.reels.Add(strip.Skip(3 * r).Concat(strip.Take(3 * r)).ToArray());
		slot.lines.AddRange(new[] { new[] { 1, 1, 1, 1, 1 }, new[] { 0, 0, 0, 0, 0 }, new[] { 2, 2, 2, 2, 2 }, new[] { 0, 1, 2, 1, 0 }, new[] { 2, 1, 0, 1, 2 } });
		int[][] pays = { new[] { 0, 2, 5, 15, 50 }, new[] { 0, 0, 10, 40, 150 }, new[] { 0, 0, 50, 250, 1000 }, new[] { 0, 0, 8, 30, 100 }, new[] { 0, 0, 5, 20, 80 }, new[] { 0, 0, 5, 20, 100 } };
		for (int id = 0; id < SymbolNames.Length; id++)
		{
			slot.symbolSets.Add(new SetsWrapper { symbols = new List<int> { id }, typeofSet = id == 5 ? SetsType.scatter : SetsType.normal });
			slot.setPays.Add(new PaysWrapper { pays = new List<int>(pays[id]) });
			GameObject symbol = EngineDriver.Prefab(SymbolNames[id]);
			symbol.AddComponent<tk2dSprite>();
			symbol.AddComponent<tk2dTextMesh>().text = SymbolNames[id];
			slot.symbolPrefabs.Add(symbol);
		}
		foreach (int bet in new[] { 100, 500, 1000, 5000 })
			slot.betsPerLine.Add(new BetsWrapper { value = bet });
		return prefab;
	}

	/// <summary>The machine's controls and readouts, its dialogs and sounds.</summary>
	static GameObject UIPrefab(DialogInterface chipStore, BackShade shade)
	{
		GameObject prefab = EngineDriver.Prefab("UI");
		Transform ui = Make("UI", prefab.transform, true).transform;
		SlotUIWrapper wrapper = ui.gameObject.AddComponent<SlotUIWrapper>();
		wrapper.linesText = Text("Lines", ui, "");
		wrapper.betPerLineText = Text("BetPerLine", ui, "");
		wrapper.betText = Text("TotalBet", ui, "");
		wrapper.winText = Text("Win", ui, "");
		wrapper.balanceText = Text("Balance", ui, "");
		string[,] buttons = { { "SpinButton", "spinReels" }, { "MaxBetButton", "maxBet" }, { "BetUpButton", "increaseBet" },
			{ "BetDownButton", "decreaseBet" }, { "LinesUpButton", "increaseLines" }, { "LinesDownButton", "decreaseLines" } };
		for (int i = 0; i < buttons.GetLength(0); i++)
			Button(buttons[i, 0], ui, ui.gameObject, buttons[i, 1]);
		tk2dUIItem getCoins = Button("getCoinsButton", ui, null, "Open");
		getCoins.gameObject.AddComponent<OpenDialog>().dialog = chipStore;

		// InsufficientCreditsDialog hides itself in Awake, so it starts active.
		DialogInterface insufficient = Dialog<DialogInterface>("InsufficientCreditsDialog", shade, ui, true);
		insufficient.gameObject.AddComponent<InsufficientCreditsDialog>();
		insufficient.gameObject.AddComponent<BustoutCheck>();
		insufficient.gameObject.AddComponent<SwitchDialog>().to = chipStore;
		Text("NotEnough", insufficient.frame, "Not enough chips for this bet");
		Button("LowerBetButton", insufficient.frame, insufficient.gameObject, "CheckBustout");
		Button("MoreChipsButton", insufficient.frame, insufficient.gameObject, "Swap");

		JackpotListener jackpot = Make("JackpotListener", ui, true).AddComponent<JackpotListener>();
		jackpot.JackpotClip = new AudioClip("jackpot", 2);
		GameObject banner = Make("Jackpot", jackpot.transform, false);
		banner.AddComponent<Jackpot>();
		Text("JackpotText", banner.transform, "JACKPOT!");
		jackpot.Jackpot = banner;

		SlotSounds sounds = Make("SlotSounds", ui, true).AddComponent<SlotSounds>();
		sounds.changeLinesSound = new AudioClip("lines", 0.2f);
		sounds.changeBetSound = new AudioClip("bet", 0.2f);
		sounds.spinReelsSound = new AudioClip("spin", 0.5f);
		sounds.stopReelsSound = new AudioClip("stop", 0.2f);
		sounds.countupSound = new AudioClip("countup", 0.5f);
		sounds.jackpotSound = new AudioClip("jackpot", 2);

		// The paytable: a page of boxes, one for each symbol set, opened and closed by buttons.
		DialogInterface paytable = Dialog<DialogInterface>("Paytable", shade, ui, false);
		for (int set = 0; set < SymbolNames.Length; set++)
		{
			GameObject box = Make("Pays" + SymbolNames[set], paytable.frame, true);
			box.AddComponent<PaytableBox>().setIndex = set;
			Make("Symbol", box.transform, true);
			for (int n = 1; n <= 5; n++)
				Make(n + "xText", box.transform, true).AddComponent<TextMesh>();
		}
		Button("ClosePaytable", paytable.frame, paytable.gameObject, "Hide");
		Button("PaytableButton", ui, null, "Open").gameObject.AddComponent<OpenDialog>().dialog = paytable;
		return prefab;
	}

	/// <summary>An object for the scene (parent null) or under parent, inactive until the scene starts or its parent is.</summary>
	static GameObject Make(string name, Transform parent, bool active)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.SetActive(active);
		}
		else if (active)
			startActive.Add(go);
		return go;
	}

	static TextContainer Text(string name, Transform parent, string text)
	{
		GameObject go = Make(name, parent, true);
		go.AddComponent<tk2dTextMesh>().text = text;
		return go.AddComponent<TextContainer>();
	}

	/// <summary>A button whose click message goes to target (the button itself when null), with its click sound.</summary>
	static tk2dUIItem Button(string name, Transform parent, GameObject target, string message)
	{
		GameObject go = Make(name, parent, true);
		tk2dUIItem item = go.AddComponent<tk2dUIItem>();
		item.sendMessageTarget = target ?? go;
		item.SendMessageOnClickMethodName = message;
		go.AddComponent<UISound>().OnClick = new AudioClip("click", 0.1f);
		return item;
	}

	static PurchaseButton Purchase(string name, Transform parent)
	{
		tk2dUIItem item = Button(name, parent, null, "Buy");
		PurchaseButton button = item.gameObject.AddComponent<PurchaseButton>();
		button.itemID = string.Empty;
		button.titleContainer = Text("Title", item.transform, "");
		button.descriptionContainer = Text("Description", item.transform, "");
		button.priceContainer = Text("Price", item.transform, "");
		return button;
	}

	/// <summary>A dialog sliding up from the bottom to the centre, with a frame whose mesh gives its size; on prefab when given.</summary>
	static T Dialog<T>(string name, BackShade shade, Transform parent, bool active, GameObject prefab = null) where T : Dialog
	{
		GameObject go = prefab ?? Make(name, parent, active);
		T dialog = go.AddComponent<T>();
		dialog.shade = shade;
		dialog.location = global::Dialog.Location.CENTER;
		dialog.offscreenLoc = global::Dialog.OffscreenLocation.BOTTOM;
		GameObject frame = Make("Frame", go.transform, true);
		frame.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(6, 4, 0)) };
		dialog.frame = frame.transform;
		return dialog;
	}

	static MessageDialog Message(string name, BackShade shade, GameObject prefab)
	{
		MessageDialog dialog = Dialog<MessageDialog>(name, shade, null, false, prefab);
		foreach (string field in new[] { "TitleContainer", "MessageContainer" })
			typeof(MessageDialog).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dialog, Text(field.Replace("Container", ""), dialog.frame, ""));
		return dialog;
	}
}
