// Tests: one short test a job of shared/JOBS.md, started as the start starts it (its scenes and commands), then the rules the jobs rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Analytics;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests : IDisposable
{
	readonly string prefs = Path.GetTempFileName();

	// Each test starts the program anew with its own save.
	public JobTests()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		Restart();
	}

	public void Dispose() { File.Delete(prefs); }

	static void Restart()
	{
		PlayerLoop.Reset();
		Host.Boot();
	}

	static void Run(params string[] commands)
	{
		foreach (string c in commands)
			Host.Execute(c);
	}

	static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
	static MenuManager Menu { get { return Find<MenuManager>(); } }
	static GameManager Game { get { return Find<GameManager>(); } }
	static PlayerMotoController Bike { get { return Find<PlayerMotoController>(); } }
	static int Pref(string key) { return PlayerPrefs.GetInt(key); }
	static IEnumerable<GameObject> Bots { get { return PlayerLoop.objects.Where(g => g.CompareTag("botcar")); } }

	static void StartGame()
	{
		Run("MenuManager.SetMap 0", "wait 0.04");
		Assert.Equal("game", Application.loadedLevelName);
	}

	static void ClearTraffic()
	{
		foreach (GameObject bot in Bots)
			Object.Destroy(bot);
	}

	static void Oncoming(float x, float z)
	{
		Object.Instantiate(Find<MapGenerator>().botsCar[0], new Vector3(x, 0, z), Quaternion.Euler(0, 180, 0));
	}

	[Fact]
	public void FirstStartSeedsTheSave_ALaterStartKeepsIt()
	{
		Assert.Equal(0, Pref("money"));
		for (int i = 0; i < 10; i++)
		{
			PlayerMotoController prefab = Menu.car[i].GetComponent<PlayerMotoController>();
			Assert.Equal(new[] { prefab.maxSpeed, prefab.acceleration, prefab.handling, prefab.prestige, 0, 0, 0, 0 },
				new[] { "MaxSpeedCar", "AccelerationCar", "HandlingCar", "PrestigeCar", "GraidCountSpeed", "GraidCountAcceleration", "GraidCountHandling", "GraidCountPrestige" }.Select(k => Pref(k + i)));
			Assert.Equal(i == 0 ? 1 : 0, Pref("BoughtCar" + i));
		}
		Assert.Equal(1, Pref("BoughtMap0"));
		PlayerPrefs.SetInt("money", 1000);
		Run("MenuManager.SpeedUpGrade");
		Restart();
		Assert.Equal(new[] { 600, 45, 1 }, new[] { Pref("money"), Pref("MaxSpeedCar0"), Pref("GraidCountSpeed0") });
	}

	[Fact]
	public void GarageTurntableTurnsTheBikeAndCylinder()
	{
		Run("MenuManager.SpawnCar", "wait 1");
		GameObject cylinder = GameObject.Find("Cylinder(Clone)");
		Assert.False(Bike.enabled);
		Transform body = Bike.transform.GetChild(0);
		Assert.False(body.Find("arm_left").gameObject.activeSelf || body.Find("arm_right").gameObject.activeSelf);
		Quaternion expected = Quaternion.Euler(0, Time.time * 30, 0);
		Assert.Equal(expected.y, Bike.transform.rotation.y, 4);
		Assert.Equal(expected.y, cylinder.transform.rotation.y, 4);
		Run("MenuManager.DestroyCar");
		Assert.Null(Bike);
		Assert.Null(GameObject.Find("Cylinder(Clone)"));
	}

	[Fact]
	public void BrowseOntoALockedBikeAndBack()
	{
		Run("MenuManager.SpawnCar");
		Assert.False(Menu.arrowLeft.activeSelf);
		Run("MenuManager.Next");
		Assert.True(Menu.LockPanel.activeSelf);
		Assert.Equal("1000", Menu.CarCost.text);
		Assert.False(Menu.btn_next.activeSelf);
		Assert.True(Menu.arrowLeft.activeSelf);
		Assert.Equal("Bike1(Clone)", Bike.gameObject.name);
		Run("MenuManager.Prev");
		Assert.False(Menu.LockPanel.activeSelf);
		Assert.True(Menu.btn_next.activeSelf);
		Assert.False(Menu.arrowLeft.activeSelf);
		Assert.Equal(0, Pref("currCar"));
		for (int i = 0; i < 9; i++)
			Run("MenuManager.Next");
		Assert.Equal("15000", Menu.CarCost.text);
		Assert.False(Menu.arrowRight.activeSelf);
	}

	[Fact]
	public void BuyABikeWithMoneyEqualToItsPrice_NotWithLess()
	{
		PlayerPrefs.SetInt("money", 1000);
		Run("MenuManager.SpawnCar", "MenuManager.Next", "click Buy");
		Assert.Equal(new[] { 0, 1, 1 }, new[] { Pref("money"), Pref("BoughtCar1"), Pref("currCar") });
		Assert.False(Menu.LockPanel.activeSelf);
		Run("MenuManager.Prev", "MenuManager.Next");
		Assert.Equal(1, Pref("currCar"));
		Run("MenuManager.Next", "MenuManager.BuyACar");
		Assert.Equal(new[] { 0, 0, 1 }, new[] { Pref("money"), Pref("BoughtCar2"), Pref("currCar") });
		Assert.True(Menu.LockPanel.activeSelf);
	}

	[Fact]
	public void UpgradesChargeAndRaiseEachStat_OnlyForAnOwnedBike()
	{
		PlayerPrefs.SetInt("money", 2000);
		Run("MenuManager.SpawnCar", "click btn_UpGrade");
		Assert.True(Menu.GradePanel.activeSelf);
		Run("click SpeedUp", "click AccelerationUp", "click HandlingUp", "click PrestigeUp");
		Assert.Equal(new[] { 700, 45, 4, 6, 2 }, new[] { Pref("money"), Pref("MaxSpeedCar0"), Pref("AccelerationCar0"), Pref("HandlingCar0"), Pref("PrestigeCar0") });
		Assert.Equal(new[] { "450", "400", "600", "200", "700" },
			new[] { Menu.Text_speed, Menu.Text_acceleration, Menu.Text_maneuver, Menu.Text_prestige, Menu.Text_money }.Select(t => t.text));
		Run("click btn_UpGrade");
		Assert.False(Menu.GradePanel.activeSelf);
		Run("MenuManager.Next", "click btn_UpGrade");
		Assert.False(Menu.GradePanel.activeSelf);
	}

	[Fact]
	public void UpgradeNeedsMoneyAbovePrice_StopsAtFive_LabelsShowTheSave()
	{
		PlayerPrefs.SetInt("money", 400);
		Run("MenuManager.SpeedUpGrade");
		Assert.Equal(new[] { 400, 40 }, new[] { Pref("money"), Pref("MaxSpeedCar0") });
		PlayerPrefs.SetInt("money", 10000);
		for (int i = 0; i < 6; i++)
			Run("MenuManager.SpeedUpGrade");
		Assert.Equal(new[] { 10000 - 400 - 450 - 500 - 550 - 600, 65, 5 }, new[] { Pref("money"), Pref("MaxSpeedCar0"), Pref("GraidCountSpeed0") });
		PlayerPrefs.SetInt("money", 1234);
		Run("wait 0.5");
		Assert.Equal(new[] { "65(max)", "3", "5", "1", "1234" },
			new[] { Menu._speed, Menu._acceleration, Menu._handleability, Menu._prestige, Menu.Text_money }.Select(t => t.text));
	}

	[Fact]
	public void BuyAMap_SetMapPlaysOnlyAnOwnedOne()
	{
		PlayerPrefs.SetInt("money", 10000);
		Run("MenuManager.SetMap 1");
		Assert.Equal("menu", Application.loadedLevelName);
		Run("click buyBtn1");
		Assert.Equal(new[] { 0, 1 }, new[] { Pref("money"), Pref("BoughtMap1") });
		Assert.False(Menu.buyBtn[0].activeSelf);
		Restart();
		Assert.Equal(new[] { false, true, true }, Menu.lockers.Select(l => l.activeSelf));
		Transform panel = GameObject.Find("Canvas").transform.Find("Panel");
		Menu.SetMap(1);
		Assert.True(panel.gameObject.activeSelf);
		Run("wait 0.04");
		Assert.Equal(1, Pref("currmap"));
		Assert.Contains(PlayerLoop.objects, g => g.name.StartsWith("Desert"));
	}

	[Fact]
	public void PlayLogsTheEvent_FlurryIsKeptAndLogsEvents()
	{
		Flurry flurry = Find<Flurry>();
		Assert.Equal(new[] { "iosFreeApiKey", "androidGooglePlayApiKey" }, new[] { flurry.iosApiKey, flurry.androidApiKey });
		Run("MenuManager.Game", "wait 0.02");
		Assert.Equal("game", Application.loadedLevelName);
		Assert.Same(flurry, Find<Flurry>());
		LANRIDORFlurry analytics = Find<LANRIDORFlurry>();
		analytics.pSetEventKeyVal("k", "v");
		analytics.pSetEventNameKeyVal("n", "k", "v");
		analytics.pEndTimedEvent("timed-event");
		Assert.Equal(new[] { "LogEvent Tap Play Game {Tap Play Game=Tap Play Game}", "BeginLogEvent timed-event", "LogEvent k {k=v}", "LogEvent n {k=v}", "EndLogEvent timed-event" }, flurry.events);
		analytics.appType = AppType.Full;
		Object.Instantiate(analytics.gameObject);
		Assert.Equal(new[] { "iosFullApiKey", "androidAmazonApiKey" }, new[] { flurry.iosApiKey, flurry.androidApiKey });
	}

	[Fact]
	public void MusicLicenceToggles_YoutubeOpens_CloseQuits()
	{
		Run("click muslicen");
		Assert.True(Menu.mustext.activeSelf);
		Run("click muslicen");
		Assert.False(Menu.mustext.activeSelf);
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		bool quit = false;
		Action onQuit = () => quit = true;
		Application.quitting += onQuit;
		try
		{
			Console.SetOut(output);
			Run("click youtube", "click exit");
		}
		finally
		{
			Console.SetOut(console);
			Application.quitting -= onQuit;
		}
		Assert.Contains("OpenURL https://www.youtube.com/channel/", output.ToString());
		Assert.True(quit);
	}

	[Fact]
	public void GameSpawnsTheSelectedBikeWithItsSavedStats()
	{
		PlayerPrefs.SetInt("money", 1500);
		Run("MenuManager.SpawnCar", "MenuManager.Next", "MenuManager.BuyACar", "MenuManager.SpeedUpGrade", "MenuManager.DestroyCar");
		StartGame();
		Assert.Equal("Bike1(Clone)", Bike.gameObject.name);
		Assert.Equal(new[] { 50, 4, 6, 2 }, new[] { Bike.maxSpeed, Bike.acceleration, Bike.handling, Bike.prestige });
		Assert.Equal(0, Bike.transform.position.x);
		Assert.InRange(Bike.transform.position.z, 10, 10.5f);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void RideSteersWithinTheRoad_CameraFollows()
	{
		StartGame();
		ClearTraffic();
		Transform camera = GameObject.FindGameObjectWithTag("MainCamera").transform;
		Run("press D", "wait 0.3");
		Assert.True(Bike.body.rotation.z < 0 && Bike.driving_wheel.localRotation.y > 0 && camera.rotation.z < 0);
		Run("wait 2");
		Assert.InRange(Bike.transform.position.x, 7.4f, 7.6f);
		Run("release D", "GameManager.L true", "wait 0.5", "GameManager.L false");
		Assert.InRange(Bike.transform.position.x, 4.5f, 5.5f);
		Run("press W", "wait 2");
		Assert.True(Bike.speed >= Bike.maxSpeed - 1);
		Assert.InRange(camera.position.z, Bike.transform.position.z - 1.2f, Bike.transform.position.z);
		Assert.Equal(2.358f, camera.position.y, 3);
		Run("release W", "wait 1");
		Assert.InRange(Bike.speed, Bike.maxSpeed - 11, Bike.maxSpeed - 9);
	}

	[Fact]
	public void RoadIsLaidAheadAsOneRoad_OldBlocksGo()
	{
		StartGame();
		Run("press W", "wait 15");
		float z = Bike.transform.position.z;
		float[] blocks = PlayerLoop.objects.Where(g => g.GetComponent<BlockTriger>() != null).Select(g => g.transform.position.z).OrderBy(b => b).ToArray();
		Assert.True(blocks[0] > z - 150 - 100 && blocks[0] < z);
		Assert.True(blocks.Last() > z + 400);
		for (int i = 1; i < blocks.Length; i++)
			Assert.Equal(100, blocks[i] - blocks[i - 1], 1);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(2)]
	public void TrafficInTheLanes_OncomingOnlyInModeTwo(int mode)
	{
		Run("MenuManager.GameMode " + mode);
		Assert.Equal(mode, Pref("GameMode"));
		StartGame();
		HashSet<GameObject> seen = new HashSet<GameObject>(Bots);
		bool oncoming = false;
		Input.Press(KeyCode.W);
		for (int frame = 0; frame < 1500; frame++)
		{
			PlayerLoop.Frame();
			foreach (GameObject bot in Bots.Where(seen.Add))
			{
				Vector3 p = bot.transform.position;
				Assert.InRange(p.z - Bike.transform.position.z, 150, 300);
				Assert.Contains(new[] { 2.5f, 6.5f, -2.5f, -6.5f }, lane => p.x >= lane && p.x <= lane + 1);
				bool turned = Math.Abs(bot.transform.rotation.y) > 0.99f;
				Assert.True(!turned || p.x < 0);
				oncoming |= turned;
			}
		}
		Assert.Equal(mode == 2, oncoming);
		Assert.All(Bots, b => Assert.True(b.transform.position.z > Bike.transform.position.z - 10 - 100));
	}

	[Fact]
	public void BotsBrakeBehindABot_TwoThatTouchAtOnceAreRemoved()
	{
		StartGame();
		ClearTraffic();
		GameObject prefab = Find<MapGenerator>().botsCar[0];
		Transform front = Object.Instantiate(prefab, new Vector3(3, 0, 80), Quaternion.identity).transform;
		Transform back = Object.Instantiate(prefab, new Vector3(3, 0, 68), Quaternion.identity).transform;
		Run("wait 0.04");
		float z = back.position.z;
		Run("wait 0.02");
		float step = back.position.z - z;
		Run("wait 0.02");
		Assert.True(back.position.z - z - step < step - 0.02f);
		Assert.True(front && back);
		GameObject a = Object.Instantiate(prefab, new Vector3(-3, 0, 100), Quaternion.identity);
		GameObject b = Object.Instantiate(prefab, new Vector3(-3, 0, 102), Quaternion.identity);
		Run("wait 0.04");
		Assert.False(a || b);
	}

	[Fact]
	public void ScoreHud_OvertakeBanksOnlyAtTopSpeed()
	{
		StartGame();
		ClearTraffic();
		Oncoming(2, Bike.transform.position.z + 30);
		Run("wait 2");
		Assert.Equal("25 Km/h", Game.Speed_icone.text);
		Assert.Equal("0 Km", Game.Distance_icone.text);
		Assert.Equal("", Game.Combo_icone.text);
		Run("press W");
		for (int i = 0; i < 500 && Game.Combo_icone.text == ""; i++)
			PlayerLoop.Frame();
		Assert.Equal("+10", Game.Combo_icone.text);
		Assert.Equal(Mathf.Round(Bike.transform.position.z * Bike.prestige).ToString(), Game.Score_icone.text);
		Run("wait 1");
		Assert.InRange(Game.Combo_icone.color.a, 0.1f, 0.9f);
	}

	[Fact]
	public void CrashEndsTheRunAndSavesTheMoney_DoubleMoneyAddsItAgain()
	{
		StartGame();
		Run("press W", "wait 2");
		ClearTraffic();
		Transform camera = GameObject.FindGameObjectWithTag("MainCamera").transform;
		SoundManager sound = Find<SoundManager>();
		AudioSource audio = Find<AudioSource>();
		Oncoming(0, Bike.transform.position.z + 40);
		for (int i = 0; i < 100 && !Game.panel_Win.activeSelf; i++)
			Run("wait 0.02");
		Assert.False(Game.panel_Game.activeSelf);
		Assert.True(Game.blood.activeSelf);
		int earned = int.Parse(Game.earnMoney.text);
		Assert.Equal(Math.Round((float.Parse(Game.totalScore.text) * 2 + 1) / 200), earned, 0);
		Assert.True(earned > 0);
		Assert.Equal(earned, Pref("money"));
		Assert.Same(sound.ccrashSound, audio.oneShot);
		Assert.False(audio.isPlaying);
		float cameraZ = camera.position.z, bikeZ = Bike.transform.position.z;
		Run("wait 1.8");
		Assert.False(Game.btn_menu.activeSelf);
		Run("wait 0.2");
		Assert.True(Game.btn_menu.activeSelf && Game.btn_replay.activeSelf && Game.btn_Earn.activeSelf);
		Assert.True(camera.position.z > cameraZ + 10 && Bike.transform.position.z < bikeZ);
		Assert.Equal(1, Time.timeScale);
		Run("wait 0.2");
		Assert.Equal(0, Time.timeScale);
		Run("click btn_Earn");
		Assert.Equal(2 * earned, Pref("money"));
		Assert.Equal("+" + earned + "\nTotal: " + 2 * earned, Game.doubleMoney.text);
		Assert.True(Game.doublemoneytext.activeSelf);
	}

	[Fact]
	public void ATouchBelowHalfMaxSpeedEndsNothing()
	{
		StartGame();
		ClearTraffic();
		Oncoming(0, Bike.transform.position.z + 10);
		Run("wait 1");
		Assert.False(Game.panel_Win.activeSelf);
		Assert.Equal(0, Pref("money"));
	}

	[Fact]
	public void PauseResumeReplayAndMenu()
	{
		StartGame();
		Run("click pause");
		float z = Bike.transform.position.z, time = Time.time;
		Run("wait 1");
		Assert.Equal(new[] { z, time }, new[] { Bike.transform.position.z, Time.time });
		Run("GameManager.TimeSetter 1", "wait 0.5");
		Assert.True(Bike.transform.position.z > z);
		PlayerMotoController bike = Bike;
		Run("GameManager.Replay", "wait 0.02");
		Assert.NotSame(bike, Bike);
		Assert.InRange(Bike.transform.position.z, 10, 10.5f);
		Run("GameManager.Menu");
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void EngineSoundFollowsSpeedAndSteering_StopSoundStopsIt()
	{
		StartGame();
		ClearTraffic();
		AudioSource audio = Find<AudioSource>();
		Assert.True(audio.isPlaying);
		Assert.Equal("engine", audio.clip.name);
		float pitch = audio.pitch, volume = audio.volume;
		Run("press W", "wait 1");
		Assert.True(audio.pitch > pitch + 0.5f && audio.volume > volume);
		Run("wait 1");
		pitch = audio.pitch;
		Run("press D", "wait 0.06");
		Assert.True(audio.pitch > pitch + 0.05f);
		Run("SoundManager.StopSound");
		Assert.False(audio.isPlaying);
	}

	[Fact]
	public void CarDriverDrivesAndCrashesIntoABot()
	{
		StartGame();
		ClearTraffic();
		GameObject car = new GameObject("Car");
		car.transform.position = new Vector3(-4, 0, Bike.transform.position.z);
		car.AddComponent<Rigidbody>();
		car.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4);
		PlayerCarController driver = car.AddComponent<PlayerCarController>();
		driver.maxSpeed = 40;
		driver.acceleration = 3;
		driver.handling = 5;
		driver.body = new GameObject("body").transform;
		driver.body.SetParent(car.transform, false);
		driver.wheel = new[] { new GameObject("wheel").transform };
		Run("GameManager.F true", "wait 2");
		Assert.True(driver.speed >= 39 && driver.wheel[0].localRotation.w < 0.99f);
		Run("press D", "wait 0.2");
		Assert.True(car.transform.position.x > -3.5f && driver.body.rotation.y != 0);
		Run("release D");
		Assert.True(car.transform.position.z > 80);
		Oncoming(car.transform.position.x, car.transform.position.z + 40);
		Run("wait 1");
		Assert.True(Game.panel_Win.activeSelf);
		Assert.Equal(0, driver.Wheelspeed);
	}
}
