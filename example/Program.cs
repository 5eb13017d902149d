// The start: does the host's part, builds the menu and game scenes in code with placeholder art, loads the menu and reads typed commands.
using System;
using System.Globalization;
using System.Reflection;
using Analytics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// Set by the quit command and by Application.quitting; Main stops reading once it is true.
	/// </summary>
	static bool quit;
	/// <summary>
	/// Prefabs made anew by each Boot: ten bikes indexed by car number, and two bot cars.
	/// </summary>
	static GameObject[] bikes, bots;
	static GameObject cylinder;
	/// <summary>
	/// Two road block prefabs per map, indexed [map][variant], with maps in the order Jungle,
	/// Desert, Grass, Winter.
	/// </summary>
	static GameObject[][] blocks;

	static Host()
	{
		// Subscribed once, in the static constructor, so repeated Boot calls add no handlers; any
		// Application.Quit call ends the command loop.
		Application.quitting += () => quit = true;
	}

	public static void Main()
	{
		Boot();
		string line;
		while (!quit && (line = Console.ReadLine()) != null)
			Execute(line);
	}

	// Registers level 0 "menu" and level 1 "game" and loads the menu.
	public static void Boot()
	{
		// Clearing the flag first lets Boot run again after a quit.
		quit = false;
		bikes = new GameObject[10];
		for (int i = 0; i < bikes.Length; i++)
			bikes[i] = PlayerLoop.Prefab(() => Bike(i));
		cylinder = PlayerLoop.Prefab(() => new GameObject("Cylinder"));
		string[] maps = { "Jungle", "Desert", "Grass", "Winter" };
		blocks = new GameObject[4][];
		for (int m = 0; m < 4; m++)
			blocks[m] = new[] { PlayerLoop.Prefab(() => Block(maps[m] + 0)), PlayerLoop.Prefab(() => Block(maps[m] + 1)) };
		bots = new[] { PlayerLoop.Prefab(() => Bot("Bot0")), PlayerLoop.Prefab(() => Bot("Bot1")) };
		// The builders run when their level is loaded, and the index is what LoadLevel takes;
		// Register overwrites an index, so a second Boot replaces them.
		SceneManager.Register(0, "menu", Menu);
		SceneManager.Register(1, "game", Game);
		// LoadLevel only marks level 0 as pending, and the level loads after the current frame, so
		// Boot runs frames itself before Main reads the first command.
		Application.LoadLevel(0);
		PlayerLoop.Frame();
		PlayerLoop.Frame();
	}

	// Runs one command, then one frame, as a click or a key happens within a frame.
	public static void Execute(string line)
	{
		// Splits into at most two parts, the command word and the rest, so 'GameManager.TimeSetter
		// 1' gives that word and '1'; a blank line gives no parts.
		string[] w = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return;
		// Any failure, such as a missing argument, a key name that is not a KeyCode or an unknown
		// command, is printed and skips the frame at the end; changes made before the failure
		// stay.
		try
		{
			switch (w[0])
			{
				// quit, show and wait return before the trailing frame, so show leaves time
				// unchanged and wait runs only its own frames.
				case "quit":
					quit = true;
					return;
				case "show":
					Show();
					return;
				case "wait":
					// Seconds become whole frames by rounding: with a 0.02 s step, 'wait 1.5' runs
					// 75 frames and 'wait 0.005' runs none. The invariant culture makes a dot the
					// decimal mark.
					for (int n = (int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) / PlayerLoop.step); n > 0; n--)
						PlayerLoop.Frame();
					return;
				case "press":
					// Key names match regardless of case, so 'press w' holds KeyCode.W until a
					// release.
					Input.Press(Enum.Parse<KeyCode>(w[1], true));
					break;
				case "release":
					Input.Release(Enum.Parse<KeyCode>(w[1], true));
					break;
				case "click":
					Button button = null;
					// Of the active objects with that name, the last one that has a Button is
					// used; the ?? keeps an earlier match when a later one with the same name has
					// none.
					foreach (GameObject g in PlayerLoop.objects)
						if (g.name == w[1] && g.activeInHierarchy)
							button = g.GetComponent<Button>() ?? button;
					(button ?? throw new Exception("no shown button " + w[1])).onClick.Invoke();
					break;
				default:
					Call(w[0], w.Length > 1 ? w[1] : null);
					break;
			}
			PlayerLoop.Frame();
		}
		catch (Exception e)
		{
			Console.WriteLine("cannot do '" + line.Trim() + "': " + e.Message);
		}
	}

	// <Component>.<Method> [argument] calls that public method of the scene's component.
	static void Call(string name, string argument)
	{
		string[] parts = name.Split('.');
		// The name must split into exactly two parts, and the type is looked up by that bare name
		// in GameManager's assembly, so 'GameManager.Replay' works but a namespaced type or
		// 'a.b.c' gives unknown command.
		Type type = parts.Length == 2 ? typeof(GameManager).Assembly.GetType(parts[0]) : null;
		// Only public instance methods are found; an overloaded name makes GetMethod throw, which
		// Execute prints.
		MethodInfo method = type?.GetMethod(parts[1], BindingFlags.Public | BindingFlags.Instance) ?? throw new Exception("unknown command");
		UnityEngine.Object target = UnityEngine.Object.FindObjectOfType(type) ?? throw new Exception("no " + type.Name + " in this scene");
		ParameterInfo[] p = method.GetParameters();
		// Only a method with one parameter gets an argument, converted to its type, so '0' becomes
		// 0 for an int; without text, a value type fails and a string gets null. A method with no
		// parameter ignores any text.
		object[] args = p.Length == 1 ? new[] { Convert.ChangeType(argument, p[0].ParameterType, CultureInfo.InvariantCulture) } : null;
		// DoNotWrapExceptions lets the method's own exception reach Execute, so its message is
		// printed rather than a wrapper's.
		method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
	}

	// Each shown object under the Canvas with its text, and each shown object of the world with its position.
	static void Show()
	{
		Console.WriteLine("== " + Application.loadedLevelName + " at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s, money " + PlayerPrefs.GetInt("money"));
		foreach (GameObject g in PlayerLoop.objects)
		{
			if (!g.activeInHierarchy)
				continue;
			string path = g.name;
			Transform root = g.transform;
			// Walks up to the root, building a path such as Canvas/panel_Win/totalScore.
			for (; root.parent != null; root = root.parent)
				path = root.parent.gameObject.name + "/" + path;
			// Under a root named Canvas, every active object is listed with its Text or a button
			// mark; elsewhere only roots are listed, with their world position, so parts such as a
			// bike's body stay out.
			if (root.gameObject.name == "Canvas")
				Console.WriteLine("  " + path + (g.GetComponent<Text>() is Text t ? ": " + t.text : g.GetComponent<Button>() != null ? " [button]" : ""));
			else if (g.transform.parent == null)
				Console.WriteLine("  " + path + " " + g.transform.position);
		}
	}

	static GameObject Bike(int i)
	{
		GameObject bike = new GameObject("Bike" + i) { tag = "Player" };
		bike.AddComponent<Rigidbody>();
		Box(bike, new Vector3(0, 0.6f, 0), new Vector3(0.8f, 1.2f, 2), false);
		PlayerMotoController moto = bike.AddComponent<PlayerMotoController>();
		// Stats rise with the index: Bike0 gets speed 40, acceleration 3, handling 5 and prestige
		// 1, and Bike9 gets 85, 12, 14 and 10.
		moto.maxSpeed = 40 + 5 * i;
		moto.acceleration = 3 + i;
		moto.handling = 5 + i;
		moto.prestige = 1 + i;
		GameObject body = Child(bike, "body");
		moto.body = body.transform;
		moto.driving_wheel = Child(body, "driving_wheel").transform;
		moto.arm = new[] { Child(body, "arm_left"), Child(body, "arm_right") };
		return bike;
	}

	// A road block is modelled along its local x; placed with Euler(270, -90, 0) that runs along the road.
	// It spans x from -20 to 80, and child 3 at x = 80 is where the next block, 20 further on, begins.
	static GameObject Block(string name)
	{
		GameObject block = new GameObject(name);
		block.AddComponent<BlockTriger>();
		Box(block, new Vector3(30, 0, 1), new Vector3(100, 20, 4), true);
		foreach (string part in new[] { "road", "left_side", "right_side" })
			Child(block, part);
		Child(block, "end").transform.localPosition = new Vector3(80, 0, 0);
		return block;
	}

	static GameObject Bot(string name)
	{
		GameObject bot = new GameObject(name) { tag = "botcar" };
		bot.AddComponent<Rigidbody>();
		Box(bot, new Vector3(0, 0.75f, 0), new Vector3(2, 1.5f, 4), false);
		// Same centre as the solid 2 by 4 box but 6 by 6 and a trigger, so another box enters the
		// trigger before it reaches the solid body.
		Box(bot, new Vector3(0, 0.75f, 0), new Vector3(6, 1.5f, 6), true);
		BotsCarController car = bot.AddComponent<BotsCarController>();
		car.wheel = new Transform[4];
		for (int i = 0; i < 4; i++)
			car.wheel[i] = Child(bot, "wheel" + i).transform;
		return bot;
	}

	static void Menu()
	{
		AddAnalytics();
		MenuManager menu = new GameObject("MenuManager").AddComponent<MenuManager>();
		menu.car = bikes;
		menu.Cylinder = cylinder;
		// Made with a RectTransform so that Child gives every UI object below it a RectTransform
		// too.
		GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
		menu.GradePanel = Ui(canvas, "GradePanel", false);
		menu.Text_speed = Label(menu.GradePanel, "Text_speed");
		menu.Text_acceleration = Label(menu.GradePanel, "Text_acceleration");
		menu.Text_maneuver = Label(menu.GradePanel, "Text_maneuver");
		menu.Text_prestige = Label(menu.GradePanel, "Text_prestige");
		Click(menu.GradePanel, "SpeedUp", menu.SpeedUpGrade);
		Click(menu.GradePanel, "AccelerationUp", menu.AccelerationUpGrade);
		Click(menu.GradePanel, "HandlingUp", menu.HandlingUpGrade);
		Click(menu.GradePanel, "PrestigeUp", menu.PrestigeUpGrade);
		menu.Text_money = Label(canvas, "Text_money");
		menu._speed = Label(canvas, "_speed");
		menu._acceleration = Label(canvas, "_acceleration");
		menu._handleability = Label(canvas, "_handleability");
		menu._prestige = Label(canvas, "_prestige");
		menu.btn_UpGrade = Click(canvas, "btn_UpGrade", null);
		menu.LockPanel = Ui(canvas, "LockPanel", false);
		menu.CarCost = Label(menu.LockPanel, "CarCost");
		Click(menu.LockPanel, "Buy", menu.BuyACar);
		menu.btn_next = Ui(canvas, "btn_next", true);
		menu.arrowRight = Click(canvas, "arrowRight", menu.Next).gameObject;
		menu.arrowLeft = Click(canvas, "arrowLeft", menu.Prev).gameObject;
		menu.lockers = new GameObject[3];
		menu.buyBtn = new GameObject[3];
		// Maps 1 to 3 each have a locker and a buy button at index map - 1, and map 0 has none.
		// The copy into map gives each lambda its own number, since all iterations share the loop
		// variable.
		for (int i = 1; i < 4; i++)
		{
			int map = i;
			menu.lockers[i - 1] = Ui(canvas, "locker" + i, true);
			menu.buyBtn[i - 1] = Click(canvas, "buyBtn" + i, () => menu.BuyAMap(map)).gameObject;
		}
		for (int i = 0; i < 4; i++)
		{
			int map = i;
			Click(canvas, "map" + i, () => menu.SetMap(map));
		}
		menu.muslicen = Click(canvas, "muslicen", null);
		menu.mustext = Ui(canvas, "mustext", false);
		Click(canvas, "youtube", menu.Click_YoutubeButton);
		Click(canvas, "exit", menu.Close);
		Ui(canvas, "Panel", false);
	}

	// Made in this order, because GameManager.Start spawns the bike that the others then look up.
	static void Game()
	{
		GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
		game.PlayerCars = bikes;
		MapGenerator map = new GameObject("MapGenerator").AddComponent<MapGenerator>();
		map.block_Jungle = blocks[0];
		map.block_Desert = blocks[1];
		map.block_Grass = blocks[2];
		map.block_Winter = blocks[3];
		map.botsCar = bots;
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<CameraController>();
		GameObject sound = new GameObject("Sound");
		sound.AddComponent<AudioSource>();
		SoundManager sm = sound.AddComponent<SoundManager>();
		sm.carSound = new AudioClip { name = "engine" };
		sm.ccrashSound = new AudioClip { name = "crash" };
		AddAnalytics();
		GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
		game.panel_Game = Ui(canvas, "panel_Game", true);
		game.Speed_icone = Label(game.panel_Game, "Speed");
		game.Distance_icone = Label(game.panel_Game, "Distance");
		game.Score_icone = Label(game.panel_Game, "Score");
		game.Combo_icone = Label(game.panel_Game, "Combo");
		game.Combo_icone.color = new Color(0, 0, 0, 0);
		Click(game.panel_Game, "pause", () => game.TimeSetter(0));
		game.panel_Win = Ui(canvas, "panel_Win", false);
		game.totalScore = Label(game.panel_Win, "totalScore");
		game.totaltDist = Label(game.panel_Win, "totaltDist");
		game.TextOverTakes = Label(game.panel_Win, "TextOverTakes");
		game.earnMoney = Label(game.panel_Win, "earnMoney");
		game.btn_menu = Click(game.panel_Win, "btn_menu", game.Menu).gameObject;
		game.btn_replay = Click(game.panel_Win, "btn_replay", game.Replay).gameObject;
		game.btn_Earn = Click(game.panel_Win, "btn_Earn", game.DoubleMoney).gameObject;
		game.btn_menu.SetActive(false);
		game.btn_replay.SetActive(false);
		game.btn_Earn.SetActive(false);
		game.doublemoneytext = Ui(game.panel_Win, "doublemoneytext", false);
		game.doubleMoney = Label(game.doublemoneytext, "doubleMoney");
		game.blood = Ui(canvas, "blood", false);
	}

	// Placeholder keys, one pair for the free build and one for the full build.
	static void AddAnalytics()
	{
		LANRIDORFlurry flurry = new GameObject("LANRIDORFlurry").AddComponent<LANRIDORFlurry>();
		// Each private key field is set by reflection to its own name without the underscore, so
		// _iosFreeApiKey holds iosFreeApiKey; a field that does not exist makes this line throw.
		foreach (string key in new[] { "_iosFullApiKey", "_iosFreeApiKey", "_androidGooglePlayApiKey", "_androidAmazonApiKey" })
			typeof(LANRIDORFlurry).GetField(key, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(flurry, key.Trim('_'));
		flurry.appType = AppType.Free;
	}

	static GameObject Child(GameObject parent, string name)
	{
		// A child of a RectTransform gets one too, which keeps the whole Canvas tree UI; SetParent
		// with false keeps the zero local position, so the child sits at its parent's origin.
		GameObject child = new GameObject(name, parent.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
		child.transform.SetParent(parent.transform, false);
		return child;
	}

	static void Box(GameObject g, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
	}

	static GameObject Ui(GameObject parent, string name, bool shown)
	{
		GameObject g = Child(parent, name);
		g.SetActive(shown);
		return g;
	}

	static Text Label(GameObject parent, string name) { return Child(parent, name).AddComponent<Text>(); }

	static Button Click(GameObject parent, string name, UnityAction call)
	{
		Button button = Child(parent, name).AddComponent<Button>();
		// A null call gives a button with no listener, which a click command can still invoke
		// without effect.
		if (call != null)
			button.onClick.AddListener(call);
		return button;
	}
}
