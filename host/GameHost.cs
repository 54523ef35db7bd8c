// The start: plays the part of the engine's scenes and of the device. It builds the first scene
// (Transition) and, when that loads "Main2", the main scene: GameManager and every object its fields
// and the fields of its components point at, as blank placeholders with no art, wired as the scene's
// inspector would wire them. It registers the prefabs the game loads by name, starts the game server
// stand-in on a free loopback port, runs the frames, and turns taps, presses, clicks and the back key
// into what a finger or key would do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public class GameHost
{
	/// <summary>
	/// Prefabs the game loads with Resources.Load, each a GameObject holding the component of that name.
	/// </summary>
	static readonly string[] PREFABS = {
		"Num", "OTItemData", "PageLight", "StageCell", "StageGate", "StageInfo", "StageSelect", "NewUnlockDialog",
		"CharacterDialog", "Automata", "BackGround", "BreakEffect", "BurstCharge", "Button", "Cutline", "Rock",
		"UpMessage", "Wall", "Cell",
	};

	/// <summary>
	/// Tap areas by name, as Update and SetProcess read them.
	/// </summary>
	public static readonly Dictionary<string, int> AREAS = new Dictionary<string, int> {
		{ "right", 0 }, { "left", 1 }, { "pause", 98 }, { "burst", 99 }, { "tutorial", 1000 },
		{ "select", 1111 }, { "play", 3333 }, { "stage", 5555 }, { "skip", 7777 },
	};

	/// <summary>
	/// Where each category's buttons sit, so a button is only pressable while its screen is shown.
	/// </summary>
	static readonly Dictionary<Consts.ButtonCategory, Consts.ViewCategory> BUTTON_VIEWS = new Dictionary<Consts.ButtonCategory, Consts.ViewCategory> {
		{ Consts.ButtonCategory.TITLE, Consts.ViewCategory.TITLE },
		{ Consts.ButtonCategory.TITLE_MODECHANGE, Consts.ViewCategory.TITLE },
		{ Consts.ButtonCategory.GAME, Consts.ViewCategory.FIXED_INFO_TOP },
		{ Consts.ButtonCategory.PAUSE, Consts.ViewCategory.PAUSEMENU_M },
		{ Consts.ButtonCategory.RESULT, Consts.ViewCategory.RESULT },
		{ Consts.ButtonCategory.CONTINUE, Consts.ViewCategory.RECHARGE },
		{ Consts.ButtonCategory.MISSION_SELECT, Consts.ViewCategory.STAGE },
		{ Consts.ButtonCategory.PAGE, Consts.ViewCategory.STAGE },
		{ Consts.ButtonCategory.MISSION_INFORMATION, Consts.ViewCategory.STAGEINFO },
		{ Consts.ButtonCategory.SHOP, Consts.ViewCategory.SHOP },
		{ Consts.ButtonCategory.SHOP_TAB, Consts.ViewCategory.SHOP },
		{ Consts.ButtonCategory.SHOP_STATUS_POWER, Consts.ViewCategory.MENU_POWERUP },
		{ Consts.ButtonCategory.SHOP_STATUS_BATTERY, Consts.ViewCategory.MENU_POWERUP },
		{ Consts.ButtonCategory.SHOP_STATUS_ALCHEMY, Consts.ViewCategory.MENU_POWERUP },
		{ Consts.ButtonCategory.SHOP_DIALOG, Consts.ViewCategory.PUK_DIALOG },
		{ Consts.ButtonCategory.PURCHASE_INFORMATION, Consts.ViewCategory.PURCHASE },
		{ Consts.ButtonCategory.OPTION_PAGE, Consts.ViewCategory.OPTION },
	};

	/// <summary>
	/// Screens and popups the scene keeps hidden until the game shows them.
	/// </summary>
	static readonly Consts.ViewCategory[] HIDDEN = {
		Consts.ViewCategory.HOWTO, Consts.ViewCategory.MISSION, Consts.ViewCategory.CREDIT, Consts.ViewCategory.EXITDIALOG,
		Consts.ViewCategory.OPTION, Consts.ViewCategory.OPTIONS, Consts.ViewCategory.INFORMATION, Consts.ViewCategory.RECHARGE,
		Consts.ViewCategory.STAGEINFO, Consts.ViewCategory.LOADING, Consts.ViewCategory.PURCHASE, Consts.ViewCategory.LETTER,
		Consts.ViewCategory.PUK_DIALOG, Consts.ViewCategory.SHOP, Consts.ViewCategory.RESULT, Consts.ViewCategory.MESSAGE,
		Consts.ViewCategory.TUTORIAL, Consts.ViewCategory.MENU_POWERUP, Consts.ViewCategory.MENU_EQUIP, Consts.ViewCategory.MENU_TRADE,
		Consts.ViewCategory.SCROLL_EQUIPMENT, Consts.ViewCategory.SCROLL_GEMTRADE, Consts.ViewCategory.SHOPTRADEMAG,
		Consts.ViewCategory.BURSTMAX, Consts.ViewCategory.ARROWUPGRADE, Consts.ViewCategory.ITEMLIST_AUTOMATA,
		Consts.ViewCategory.ITEMLIST_ACCESSORY, Consts.ViewCategory.PAUSEMENU_M, Consts.ViewCategory.FIXED_INFO_TOP,
		Consts.ViewCategory.FIXED_INFO_BOTTOM, Consts.ViewCategory.CLOUD_ENDLESS, Consts.ViewCategory.CLOUD_CHALLENGE,
	};

	public GameManager game;
	public GameServer.Server server;
	readonly Dictionary<Type, Component> shared = new Dictionary<Type, Component>();

	/// <summary>
	/// A fresh engine with the first scene loaded; with a server, the game's API hosts point at the game
	/// server stand-in, which keeps its accounts in the save folder.
	/// </summary>
	public GameHost(bool withServer = true)
	{
		Engine.Reset();
		// Without a server the hosts point at a loopback port where nothing answers.
		server = new GameServer.Server(withServer ? Path.Combine(Application.persistentDataPath, "server.json") : null);
		server.Start();
		Environment.SetEnvironmentVariable("GAME_HOSTS", server.HostsSetting);
		if (!withServer) {
			server.Stop();
			server = null;
		}
		foreach (string name in PREFABS) {
			GameObject prefab = new GameObject(name);
			prefab.SetActive(false);
			Fill(prefab.AddComponent(Type.GetType(name + ", Game")), prefab.transform, 0);
			Resources.Register(name, prefab);
		}
		// The gem icon's markers are the gems' sprites, in the order of StageInfo's flags.
		GameObject[] markers = ((GameObject)Resources.Load("StageInfo")).GetComponent<StageInfo>().gems;
		string[] gems = { "RUBY", "EMERALD", "SAPPHIRE", "ORICHALCUM" };
		for (int i = 0; i < markers.Length; i++) {
			markers[i].AddComponent<UISprite>().spriteName = "GAMEINFO-ICON-GEM-" + gems[i];
		}
		Application.levelLoader = LoadLevel;
		new GameObject("Transition").AddComponent<Transition>();
	}

	public void Stop()
	{
		if (server != null) {
			server.Stop();
		}
	}

	public Consts.GameSequence Sequence { get { return game.GetGameSequence(); } }

	void LoadLevel(string level)
	{
		foreach (GameObject root in Engine.RootObjects) {
			UnityEngine.Object.Destroy(root);
		}
		GameObject main = new GameObject(level);
		main.SetActive(false);
		new GameObject("TapjoyUnity");
		new GameObject("CaptureLeftTop");
		new GameObject("CaptureRightBottom");
		new GameObject("AdfurikunMovieRewardUtility").AddComponent<AdfurikunMovieRewardUtility>();
		GameObject camera = new GameObject("UICamera");
		camera.AddComponent<ScreenCapture>();
		UICamera.currentCamera = camera.AddComponent<Camera>();

		game = main.AddComponent<GameManager>();
		// Scene objects that GameManager holds once are the ones the other components point at too.
		FieldInfo[] fields = typeof(GameManager).GetFields(BindingFlags.Public | BindingFlags.Instance);
		foreach (FieldInfo f in fields) {
			if (f.FieldType.Assembly == typeof(GameManager).Assembly && IsPart(f.FieldType) && fields.Count(g => g.FieldType == f.FieldType) == 1) {
				shared[f.FieldType] = (Component)Create(f.FieldType, "GameManager." + f.Name, main.transform);
				f.SetValue(game, shared[f.FieldType]);
			}
		}
		shared[typeof(GameManager)] = game;
		Fill(game, main.transform, 0);
		foreach (Component c in shared.Values.ToArray()) {
			if (c != game) {
				Fill(c, c.transform, 1);
			}
		}
		Wire();
		main.SetActive(true);
	}

	/// <summary>
	/// Gives every empty public field of a GameObject or component type (or an array of them) a blank
	/// placeholder child, and fills the placeholders' own fields in turn.
	/// </summary>
	void Fill(Component owner, Transform parent, int depth)
	{
		Type type = owner.GetType();
		foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			Type t = f.FieldType;
			string name = type.Name + "." + f.Name;
			if (f.Name == "adfurikunMovieRewardUtility" || f.GetValue(owner) != null) {
				continue;
			}
			if (t.IsArray && IsPart(t.GetElementType())) {
				Array array = Array.CreateInstance(t.GetElementType(), Size(type, f.Name));
				for (int i = 0; i < array.Length; i++) {
					array.SetValue(Make(t.GetElementType(), ElementName(name, i), parent, depth), i);
				}
				f.SetValue(owner, array);
			} else if (IsPart(t)) {
				f.SetValue(owner, Make(t, name, parent, depth));
			}
		}
	}

	static bool IsPart(Type t)
	{
		return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
	}

	object Make(Type t, string name, Transform parent, int depth)
	{
		Component found;
		if (depth > 0 && shared.TryGetValue(t, out found)) {
			return found;
		}
		if (t == typeof(GameManager)) {
			return null;
		}
		object made = Create(t, name, parent);
		if (made is MonoBehaviour && t.Assembly == typeof(GameManager).Assembly && depth < 4) {
			Fill((Component)made, ((Component)made).transform, depth + 1);
		}
		return made;
	}

	static object Create(Type t, string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		if (t == typeof(GameObject)) {
			return go;
		}
		if (t == typeof(Transform)) {
			return go.transform;
		}
		if (t.IsAbstract) {
			t = t.Assembly.GetTypes().First(s => t.IsAssignableFrom(s) && !s.IsAbstract);
		}
		return go.AddComponent(t);
	}

	/// <summary>
	/// Arrays are sized as the code indexes them.
	/// </summary>
	static int Size(Type owner, string field)
	{
		switch (owner.Name + "." + field) {
		case "GameManager.gameViews": return 115;
		case "GameManager.btnViews": return 22;
		case "GameManager.numsViews": return 31;
		case "GameManager.managePopups":
		case "AnimManager.popups": return Enum.GetValues(typeof(Consts.PopupCategory)).Cast<int>().Max() + 1;
		case "GameManager.gameLabels": return Enum.GetValues(typeof(Consts.LabelCategory)).Length;
		case "GameManager.bgFadeShadow":
		case "GameManager.tapIcons":
		case "GameManager.pukBlinks":
		case "PopupManager.stars":
		case "PopupManager.pages":
		case "Options.pages": return 3;
		case "GameManager.scoreborads":
		case "GameManager.shopScrollViews":
		case "VersionUpBonus.numViews": return 2;
		case "ScoreBoard.numViews": return 10;
		case "StageInfo.gems": return 4;
		case "CharacterSelect.taps": return 8;
		case "Tutorial.tutorialUIs": return Enum.GetValues(typeof(Tutorial.TutorialUI)).Length;
		case "Tutorial.sprites": return Enum.GetValues(typeof(Tutorial.TutorialSprite)).Length;
		case "Tutorial.anims": return Enum.GetValues(typeof(Tutorial.TutorialAnim)).Length;
		}
		return 1;
	}

	/// <summary>
	/// The game's views, button rows, number rows and popups are named after their categories.
	/// </summary>
	static string ElementName(string name, int i)
	{
		switch (name) {
		case "GameManager.gameViews": return ((Consts.ViewCategory)i).ToString();
		case "GameManager.btnViews": return "BUTTONS-" + (Consts.ButtonCategory)i;
		case "GameManager.numsViews": return "NUMS-" + (Consts.NumCategory)i;
		case "GameManager.managePopups": return "POPUP-" + (Consts.PopupCategory)i;
		}
		return name + "[" + i + "]";
	}

	/// <summary>
	/// What the scene's inspector sets beyond plain references: the tap areas, the objects that sit
	/// inside a screen, the children the code looks up, and the toggle's handler.
	/// </summary>
	void Wire()
	{
		Tap[] taps = { game.tapRight, game.tapLeft, game.tapBurst, game.tapGameInfoTop, game.tapGameInfoBottom, game.tapTutorial, game.tapIntroduction, game.tapStage, game.tapPlay, game.tapSelect };
		int[] areas = { 0, 1, 99, 98, 99, 1000, 7777, 5555, 3333, 1111 };
		for (int i = 0; i < taps.Length; i++) {
			taps[i].taparea = areas[i];
		}
		foreach (Tap tap in taps.Take(5)) {
			tap.transform.SetParent(View(Consts.ViewCategory.TAPAREA), false);
		}
		game.tapTutorial.transform.SetParent(View(Consts.ViewCategory.TUTORIAL), false);
		game.tapIntroduction.transform.SetParent(game.manageIntro.transform, false);
		foreach (Tap tap in taps.Skip(7)) {
			tap.gameObject.SetActive(false);
		}
		foreach (KeyValuePair<Consts.ButtonCategory, Consts.ViewCategory> pair in BUTTON_VIEWS) {
			game.btnViews[(int)pair.Key].transform.SetParent(View(pair.Value), false);
		}
		game.shopScrollViews[(int)Consts.ShopScrollType.EQUIP].transform.SetParent(View(Consts.ViewCategory.SCROLL_EQUIPMENT), false);
		game.shopScrollViews[(int)Consts.ShopScrollType.TRADE].transform.SetParent(View(Consts.ViewCategory.SCROLL_GEMTRADE), false);
		View(Consts.ViewCategory.ONETIMEITEM).SetParent(View(Consts.ViewCategory.STAGEINFO), false);
		View(Consts.ViewCategory.OPTIONS).SetParent(View(Consts.ViewCategory.OPTION), false);
		// Buttons the scene places in its popups: the options' first page opens the how-to and the
		// credit, and those and the pause menu's mission popup each have a close; the mission popup
		// holds its labels.
		PlaceButton(Consts.ViewCategory.OPTIONS, Consts.ButtonCategory.OPTION_PAGE, Consts.ButtonType.OPTION_HOWTO);
		PlaceButton(Consts.ViewCategory.OPTIONS, Consts.ButtonCategory.OPTION_PAGE, Consts.ButtonType.OPTION_CREDIT);
		PlaceButton(Consts.ViewCategory.HOWTO, Consts.ButtonCategory.OPTION_PAGE, Consts.ButtonType.CANCEL_SQUARE);
		PlaceButton(Consts.ViewCategory.CREDIT, Consts.ButtonCategory.OPTION_PAGE, Consts.ButtonType.CANCEL_SQUARE);
		PlaceButton(Consts.ViewCategory.MISSION, Consts.ButtonCategory.PAUSE, Consts.ButtonType.CANCEL_SQUARE);
		Make(typeof(MissionLabel), "MissionLabel", View(Consts.ViewCategory.MISSION), 1);
		game.scoreborads[0].transform.SetParent(View(Consts.ViewCategory.RESULT), false);
		game.scoreborads[1].transform.SetParent(View(Consts.ViewCategory.PAUSEMENU_M), false);
		game.stageCenterOnChilden.gameObject.AddComponent<UIGrid>();
		game.stageCenterOnChilden.transform.SetParent(View(Consts.ViewCategory.STAGE), false);
		game.PageLightView.transform.SetParent(View(Consts.ViewCategory.STAGE), false);
		// The burst meter sits in the bottom info bar, as deep as AddSpecialMeter's flight walks up.
		Transform meterFrame = new GameObject("BURSTGAUGE-FRAME").transform;
		meterFrame.SetParent(View(Consts.ViewCategory.FIXED_INFO_BOTTOM), false);
		Transform gauge = new GameObject("BURSTGAUGE").transform;
		gauge.SetParent(meterFrame, false);
		game.burst.transform.SetParent(gauge, false);
		new GameObject("LOADING").AddComponent<TextMesh>().transform.SetParent(game.manageIntro.bootLoading.transform, false);
		foreach (GameObject frame in game.focusFrames) {
			frame.AddComponent<TweenAlpha>();
			frame.AddComponent<TweenScale>();
		}
		game.toggleEveryPlay.onChange.Add(new EventDelegate(game, "OnEverPlay"));
		game.toggleEveryPlay.transform.SetParent(View(Consts.ViewCategory.STAGEINFO), false);
		game.tutorial.explain.transform.SetParent(View(Consts.ViewCategory.TUTORIAL), false);
		game.versionupbonusDialog.buttonView.transform.SetParent(game.versionupbonusDialog.dialog.transform, false);
		foreach (Consts.ViewCategory view in HIDDEN) {
			View(view).gameObject.SetActive(false);
		}
		foreach (QuavolixDialog dialog in game.GetComponentsInChildren<QuavolixDialog>(true)) {
			dialog.dialog.SetActive(false);
			dialog.fade.SetActive(false);
		}
		game.versionupbonusDialog.dialog.SetActive(false);
		game.versionupbonusDialog.fade.SetActive(false);
	}

	void PlaceButton(Consts.ViewCategory view, Consts.ButtonCategory category, Consts.ButtonType type)
	{
		Button button = Button.Instantiate(game, View(view).gameObject, 1).GetComponent<Button>();
		button.category = category;
		button.type = type;
	}

	Transform View(Consts.ViewCategory category)
	{
		return game.gameViews[(int)category].transform;
	}

//■========================================================================■
//■							入力
//■========================================================================■
	public void Frame()
	{
		Engine.RunFrame();
	}

	/// <summary>
	/// Runs frames for that many seconds of game time, or until the game quits.
	/// </summary>
	public void Wait(float seconds)
	{
		float end = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < end && !Application.quitRequested) {
			Engine.RunFrame();
		}
	}

	/// <summary>
	/// Runs frames until the condition holds or the time is up; true if it held.
	/// </summary>
	public bool WaitFor(Func<bool> condition, float seconds)
	{
		float end = Time.realtimeSinceStartup + seconds;
		while (!condition() && Time.realtimeSinceStartup < end && !Application.quitRequested) {
			Engine.RunFrame();
		}
		return condition();
	}

	/// <summary>
	/// A finger on a tap area of the scene: the first shown one with that area number receives the press.
	/// </summary>
	public bool Tap(int area)
	{
		foreach (Tap tap in typeof(GameManager).GetFields().Where(f => f.FieldType == typeof(Tap)).Select(f => (Tap)f.GetValue(game))) {
			if (tap.taparea == area && Touch(tap.gameObject)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The touch reaches the object unless something lies over it: an open popup takes every touch
	/// outside itself, and a tutorial page that waits for a tap anywhere covers the screen.
	/// </summary>
	bool Touch(GameObject go)
	{
		List<MonoBehaviour> popups = (List<MonoBehaviour>)typeof(GameManager).GetField("popupDialogStack", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
		bool covered = popups.Count > 0 ? !Inside(go.transform, popups[popups.Count - 1].transform)
			: game.tutorial.collider.activeInHierarchy && View(Consts.ViewCategory.TUTORIAL).gameObject.activeSelf && go != game.tapTutorial.gameObject;
		bool pressed = !covered && UICamera.Press(go);
		Engine.RunFrame();
		return pressed;
	}

	static bool Inside(Transform t, Transform root)
	{
		for (; t != null; t = t.parent) {
			if (t == root) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A finger on one of GameManager's buttons, by category and slot.
	/// </summary>
	public bool Press(Consts.ButtonCategory category, int slot)
	{
		Button[][] buttons = (Button[][])typeof(GameManager).GetField("buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
		return slot < buttons[(int)category].Length && Touch(buttons[(int)category][slot].gameObject);
	}

	/// <summary>
	/// A finger on the n-th shown object of that name (a dialog's button, a cell, a toggle).
	/// </summary>
	public bool Click(string name, int n = 0)
	{
		GameObject go = All<Transform>().Select(t => t.gameObject).Where(o => o.name == name && o.activeInHierarchy).Skip(n).FirstOrDefault();
		return go != null && Touch(go);
	}

	/// <summary>
	/// The stick pushed one way and let go.
	/// </summary>
	public void Stick(string axis, float value)
	{
		Input.SetAxisRaw(axis, value);
		Engine.RunFrame();
		Input.SetAxisRaw(axis, 0f);
		Engine.RunFrame();
	}

	public void Back()
	{
		Input.PressKey(KeyCode.Escape);
		Engine.RunFrame();
	}

	static IEnumerable<T> All<T>()
	{
		return Engine.RootObjects.SelectMany(r => r.GetComponentsInChildren<T>());
	}

	/// <summary>
	/// What the screen would show, as text: the sequence, the shown views, buttons, labels, sprites and
	/// numbers.
	/// </summary>
	public string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("sequence: " + Sequence + "  time: " + Time.realtimeSinceStartup.ToString("0.0") + "s");
		sb.AppendLine("views: " + string.Join(", ", game.gameViews.Where(v => v.activeInHierarchy && !char.IsDigit(v.name[0])).Select(v => v.name)));
		foreach (Button b in All<Button>()) {
			sb.AppendLine("button: " + b.name + " " + b.category + " " + b.type);
		}
		foreach (UILabel l in All<UILabel>().Where(l => !string.IsNullOrEmpty(l.text))) {
			sb.AppendLine("label: " + l.name + " = " + l.text.Replace("\n", " / "));
		}
		foreach (IGrouping<string, UISprite> g in All<UISprite>().Where(s => !string.IsNullOrEmpty(s.spriteName) && s.GetComponent<Num>() == null).GroupBy(s => s.spriteName)) {
			sb.AppendLine("sprite: " + g.Key + (g.Count() > 1 ? " x" + g.Count() : string.Empty));
		}
		foreach (GameObject row in game.numsViews.Concat(All<Transform>().Select(t => t.gameObject).Where(o => o.name.StartsWith("ScoreBoard.numViews")))) {
			string digits = string.Concat(row.GetComponentsInChildren<Num>().OrderBy(n => n.transform.localPosition.x).Select(n => DigitOf(n.sprite.spriteName)));
			if (digits.Length > 0) {
				sb.AppendLine("number: " + row.name + " = " + digits);
			}
		}
		return sb.ToString();
	}

	static string DigitOf(string sprite)
	{
		if (string.IsNullOrEmpty(sprite)) {
			return string.Empty;
		}
		char last = sprite[sprite.Length - 1];
		return char.IsDigit(last) ? last.ToString() : (sprite.Contains("PLUS") ? "+" : sprite.Contains("MINUS") ? "-" : string.Empty);
	}
}
