using System;
using System.IO;
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the host plays it: a fresh engine, a data folder of its own, the
/// printed lines kept, started up to the logo, and a fixed random seed once the game has set its own.
/// </summary>
public sealed class Play : IDisposable
{
	public readonly string DataDir;
	readonly StringWriter m_out = new StringWriter();

	public Play(string dataDir = null, string server = null)
	{
		Engine.Reset();
		// the game's statics as a new process of it starts with them
		GameRuns._Mode = GameRuns.EWaveMode.TypeClassic;
		GameRuns._ClearStageNo = -1;
		GameRuns._RaidWaveNo = 0;
		GameRuns._BattleCount = 2;
		GameToChange.m_to_scene = "GameLogo";
		GameEnding._isNotifyOpenNightmareMode = false;
		UIPanelResult._firstVideo = 1;
		GameDefine.Define._isreview = 0;
		GameDefine.Define._ispurchase = 0;
		GameDefine.Define._arrInAppProducts.Clear();
		DataDir = dataDir ?? Directory.CreateTempSubdirectory("game-").FullName;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		Environment.SetEnvironmentVariable("GAME_SERVER", server);
		Engine.Out = m_out;
		Host.Start();
		Until(() => Engine.CurrentScene == "GameLogo", 1, "logo");
		UnityEngine.Random.seed = 7;
	}

	public string Output { get { return m_out.ToString(); } }

	public void Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			Host.Execute(command);
		}
	}

	public void Tap(string name)
	{
		Assert.True(Host.Tap(name), "no button " + name);
	}

	public GameObject Find(string name)
	{
		return Engine.Objects.LastOrDefault(o => o != null && o.name == name && o.activeInHierarchy);
	}

	public T Scene<T>() where T : Component
	{
		return GameObject.FindWithTag("GameState").GetComponent<T>();
	}

	/// <summary>Runs frames until the condition holds; fails after maxSeconds of game time.</summary>
	public void Until(Func<bool> condition, float maxSeconds, string what)
	{
		for (float t = 0; !condition(); t += Host.FrameTime)
		{
			Assert.True(t < maxSeconds, "not reached in " + maxSeconds + " s: " + what);
			Host.Frame();
		}
	}

	/// <summary>The active label of that name's text.</summary>
	public string Text(string name)
	{
		return Find(name).GetComponent<UILabel>().text;
	}

	public void ReachTitle()
	{
		Until(() => Engine.CurrentScene == "GameTitle" && GameObject.FindObjectOfType<AutoFade>() == null, 10, "title");
	}

	public void ToTitle()
	{
		ReachTitle();
		Tap("BtnPressAnyTab");
	}

	/// <summary>Title, then the lobby as a player who has seen the prologue.</summary>
	public void ToLobby()
	{
		PlayerPrefs.SetInt("isPrologue", 1);
		ToTitle();
		Tap("BtnNormalGame");
		Until(() => Engine.CurrentScene == "GameLobby" && GameObject.FindObjectOfType<AutoFade>() == null, 5, "lobby");
	}

	public void ToBattle()
	{
		ToLobby();
		Tap("BtnBattle");
		Until(() => Engine.CurrentScene == "GameRuns" && GameObject.FindObjectOfType<AutoFade>() == null, 5, "battle");
	}

	public void Dispose()
	{
		string errors = string.Join("\n", Engine.Errors);
		Engine.Reset();
		Engine.Out = Console.Out;
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
		Assert.True(errors.Length == 0, errors);
	}
}
