using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameDefine;
using GameHost;
using UnityEngine;
using Xunit;

public class StartTests
{
	/// <summary>Runs frames with a short real pause each, so the resource check's HTTP answer can arrive; then the title.</summary>
	static void ReachTitleOnline()
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (Engine.CurrentScene != "GameTitle" || GameObject.FindObjectOfType<AutoFade>() != null)
		{
			Assert.True(watch.Elapsed.TotalSeconds < 15, "title not reached");
			Host.Frame();
			Thread.Sleep(2);
		}
	}

	static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	/// <summary>Offline start-up stores the device id, starts billing, creates the save from the template, reads it and reaches the title.</summary>
	[Fact]
	public void StartUpOffline()
	{
		using (Play play = new Play())
		{
			play.ReachTitle();
			string id = PushEncryptor.Encrypt(SystemInfo.deviceUniqueIdentifier);
			Assert.Equal(id, PlayerPrefs.GetString("GAMEID"));
			Assert.NotNull(GameObject.FindObjectOfType<GoogleIABManager>());
			string save = PushEncryptor.Decrypt(File.ReadAllText(Directory.GetFiles(play.DataDir, "*.dat")[0]));
			Assert.StartsWith("<catalog>", save);
			Assert.Contains("<GAMEID>" + id + "</GAMEID>", save);
			Assert.Equal(1, Define._Hero0GradeLv);
			Assert.False(AdMobManager.Instance.initialized);
			Assert.DoesNotContain("analytics:", play.Output);
		}
	}

	/// <summary>Online start-up: the server's flags are applied and AdMob started; with no server the check fails and the title still comes.</summary>
	[Fact]
	public void ResourceCheckOnline()
	{
		int port = FreePort();
		ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
		foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "ResourceServer.dll"), "--port", port.ToString(), "--banner", "false", "--video", "true" })
		{
			info.ArgumentList.Add(arg);
		}
		Process server = Process.Start(info);
		try
		{
			Assert.StartsWith("listening", server.StandardOutput.ReadLine());
			using (Play play = new Play(server: "http://127.0.0.1:" + port))
			{
				ReachTitleOnline();
				Assert.False(Define._isEnableBanner);
				Assert.True(Define._isEnableVideo);
				Assert.True(AdMobManager.Instance.initialized);
				Assert.Contains("analytics: GAME_ACTION/GameLogo", play.Output);
			}
		}
		finally
		{
			server.Kill(true);
			server.WaitForExit();
		}
		using (Play play = new Play(server: "http://127.0.0.1:" + FreePort()))
		{
			ReachTitleOnline();
			Assert.True(Define._isEnableBanner);
			Assert.False(AdMobManager.Instance.initialized);
		}
	}

	/// <summary>Tap to start, options saved and read back next run, more-games panel, hell mode locked.</summary>
	[Fact]
	public void Title()
	{
		string dir;
		using (Play play = new Play())
		{
			dir = play.DataDir;
			play.ToTitle();
			Assert.NotNull(play.Find("BtnNormalGame"));
			Assert.Null(play.Find("PressAnyTab"));
			play.Tap("BtnOption");
			play.Tap("BtnOptionEffSound");
			play.Tap("BtnOptionBGM");
			play.Tap("BtnOptionBattery");
			play.Tap("BtnHideOptionPanel");
			Assert.Null(play.Find("PanelOption"));
			Assert.Equal(0, PlayerPrefs.GetInt("enablesound", 1) + PlayerPrefs.GetInt("enablemusic", 1) + PlayerPrefs.GetInt("enablebattery", 1));
			play.Tap("BtnMoreGame");
			Assert.NotNull(play.Find("PanelMoreGame"));
			play.Tap("BtnClose");
			Assert.Null(play.Find("PanelMoreGame"));
			play.Tap("BtnHellGame");
			Assert.Equal("Hell mode opens after you beat the first boss.", play.Text("MessageText"));
			play.Do("wait 2");
			Assert.Equal("GameTitle", Engine.CurrentScene);
			Assert.Null(GameObject.FindObjectOfType<AutoFade>());
		}
		Define._enablesound = Define._enablemusic = Define._enablebattery = true;
		using (Play play = new Play(dir))
		{
			play.ReachTitle();
			Assert.False(Define._enablesound || Define._enablemusic || Define._enablebattery);
			Assert.True(play.Scene<GameTitle>().m_objDisableBGM.activeSelf);
			Assert.DoesNotContain("sound: bgm_title", play.Output);
		}
	}

	/// <summary>The first normal play shows the prologue (taps taken while it fades in), then the battle with the tutorial; a later play goes to the lobby.</summary>
	[Fact]
	public void PrologueThenTutorial()
	{
		string dir;
		using (Play play = new Play())
		{
			dir = play.DataDir;
			play.ToTitle();
			play.Tap("BtnNormalGame");
			play.Until(() => Engine.CurrentScene == "GamePrologue", 5, "prologue");
			Assert.NotNull(GameObject.FindObjectOfType<AutoFade>());
			play.Tap("BtnNext");
			Assert.NotNull(play.Find("PrologueScene1"));
			play.Tap("BtnNext");
			play.Until(() => play.Find("PanelTutorial") != null, 8, "tutorial");
			Assert.Null(play.Find("PanelWaveStart"));
		}
		using (Play play = new Play(dir))
		{
			play.ToLobby();
			Assert.DoesNotContain("scene: GamePrologue", play.Output);
		}
	}

	/// <summary>Coins and stage saved through the game are read back next run; a save from another device is ignored.</summary>
	[Fact]
	public void SaveKeptAcrossRuns()
	{
		string dir;
		using (Play play = new Play())
		{
			dir = play.DataDir;
			play.ReachTitle();
			Define._coin = 1234;
			Define._stageno = 5;
			Define.Instance.save_information();
		}
		using (Play play = new Play(dir))
		{
			play.ReachTitle();
			Assert.Equal(1234, Define._coin);
			Assert.Equal(5, Define._stageno);
			PlayerPrefs.SetString("GAMEID", PushEncryptor.Encrypt("another device"));
		}
		using (Play play = new Play(dir))
		{
			play.ReachTitle();
			Assert.Equal(0, Define._coin);
			Assert.Equal(0, Define._stageno);
		}
	}

	/// <summary>Save rules: a stage of MAX_WAVE or more reads back as 99; the base levels floor to 1, the others stay as saved.</summary>
	[Fact]
	public void SaveRules()
	{
		using (Play play = new Play())
		{
			play.ReachTitle();
			Define._stageno = Define.MAX_WAVE;
			Define._Hero0GradeLv = 0;
			Define._Hero2GigaSmashLv = 0;
			Define._Hero0MagicStickLv = 0;
			Define._Hero2TeraBreakLv = 3;
			Define.Instance.save_information();
			Define.Instance.read_information();
			Assert.Equal(99, Define._stageno);
			Assert.Equal(1, Define._Hero0GradeLv);
			Assert.Equal(1, Define._Hero2GigaSmashLv);
			Assert.Equal(0, Define._Hero0MagicStickLv);
			Assert.Equal(3, Define._Hero2TeraBreakLv);
			Define._stageno = 98;
			Define.Instance.save_information();
			Define.Instance.read_information();
			Assert.Equal(98, Define._stageno);
		}
	}

	/// <summary>The game boots into GameToChange, which loads its target, the logo, after its two 0.2 s steps.</summary>
	[Fact]
	public void GameToChangeLoadsTarget()
	{
		using (Play play = new Play())
		{
			Assert.StartsWith("scene: GameToChange\nscene: GameLogo\n", play.Output);
			Assert.InRange(Time.time, 0.4f, 0.45f);
		}
	}

	/// <summary>UIViewport: the title's viewport camera rect and size follow its two markers.</summary>
	[Fact]
	public void ViewportFollowsMarkers()
	{
		using (Play play = new Play())
		{
			play.ReachTitle();
			Camera cam = play.Find("ViewportCamera").GetComponent<Camera>();
			Assert.Equal(new Rect(0.25f, 0.25f, 0.5f, 0.5f), cam.rect);
			Assert.Equal(0.5f, cam.orthographicSize, 4);
			play.Find("ViewportBottomRight").transform.localPosition = new Vector3(480, -320, 0);
			Host.Frame();
			Assert.Equal(new Rect(0.25f, 0f, 0.75f, 0.75f), cam.rect);
			Assert.Equal(0.75f, cam.orthographicSize, 4);
		}
	}

	/// <summary>Define's helpers: the growing price increment, rate and value as inverses, click listeners added and buttons disabled.</summary>
	[Fact]
	public void DefineHelpers()
	{
		using (Play play = new Play())
		{
			Define define = Define.Instance;
			Assert.Equal(new[] { 100, 110, 130, 160, 160 }, new[] { define.get_price(100, 10, 1, 5), define.get_price(100, 10, 2, 5),
				define.get_price(100, 10, 3, 5), define.get_price(100, 10, 4, 5), define.get_price(100, 10, 9, 5) });
			Assert.Equal(0.25f, define.GetRatePer(10, 30, 15), 4);
			Assert.Equal(17f, define.GetRateValue(-10, 50, define.GetRatePer(-10, 50, 17)), 3);
			play.ToTitle();
			int clicks = 0;
			GameObject option = play.Find("BtnOption");
			define.AddClickEventListener(option, go => clicks++);
			define.SetButtonEnable(option, false);
			Assert.False(Host.Tap("BtnOption"));
			Assert.Equal(Color.gray, option.GetComponent<UISprite>().color);
			define.SetButtonEnable(option, true);
			play.Tap("BtnOption");
			Assert.Equal(1, clicks);
			Assert.NotNull(play.Find("PanelOption"));
		}
	}
}
