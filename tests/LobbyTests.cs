using GameDefine;
using UnityEngine;
using Xunit;

public class LobbyTests
{
	// read once the game has started: the test harness empties the list and Define fills it again
	static string Gold00 { get { return Define._arrInAppProducts[0]; } }

	static void Ready(Play play)
	{
		play.Until(() => GameObject.FindObjectOfType<AutoFade>() == null, 5, "fade end");
	}

	static void SaveAtTitle(Play play, int coins, int stage = 0, int difficult = 0)
	{
		play.Until(() => Engine.CurrentScene == "GameTitle", 10, "title");
		Ready(play);
		Define._coin = coins;
		Define._stageno = stage;
		Define._openedDifficult = difficult;
		Define.Instance.save_information();
	}

	static void ReloadLobby(Play play, int clearedStage, int review)
	{
		Define._isreview = review;
		Define.Instance.save_information();
		GameRuns._ClearStageNo = clearedStage;
		AutoFade.LoadLevel("GameLobby", 0.5f, 0.5f, Color.black);
		Ready(play);
	}

	static void ClearLastStage(Play play)
	{
		play.ToBattle();
		GameRuns runs = GameRuns.GetRuns();
		play.Until(() => runs.gamestate == GameRuns.EState.ST_RUNNING, 5, "fight");
		runs.TempClearGame(0);
		play.Until(() => play.Find("PanelResult") != null, 10, "result");
		play.Tap("BtnNext");
		play.Until(() => Engine.CurrentScene == "GameEnding", 5, "ending");
		Ready(play);
	}

	static int SavedCoins()
	{
		Define._coin = -1;
		Define.Instance.read_information();
		return Define._coin;
	}

	/// <summary>The lobby shows the saved coins and its battle button starts the battle.</summary>
	[Fact]
	public void Lobby()
	{
		using (Play play = new Play())
		{
			SaveAtTitle(play, 1234);
			play.ToLobby();
			Assert.Equal("1234", play.Text("Coin"));
			play.Tap("BtnBattle");
			play.Until(() => Engine.CurrentScene == "GameRuns", 5, "battle");
		}
	}

	/// <summary>Escape asks Yes/No; No closes the prompt and stays, Yes quits.</summary>
	[Fact]
	public void QuitPrompt()
	{
		using (Play play = new Play())
		{
			SaveAtTitle(play, 0);
			play.ToLobby();
			play.Do("key Escape");
			Assert.Equal("Are you sure quit?", play.Text("MessageText"));
			Assert.Null(play.Find("BtnOK"));
			play.Tap("BtnNo");
			Assert.Null(play.Find("PanelMessagebox"));
			Assert.False(Engine.QuitRequested);
			play.Do("key Escape");
			play.Tap("BtnYes");
			Assert.True(Engine.QuitRequested);
		}
	}

	/// <summary>Buying gold with billing unpaid: loading shown then hidden, no coins, no ad removal, no message.</summary>
	[Fact]
	public void BuyGoldUnpaid()
	{
		using (Play play = new Play())
		{
			SaveAtTitle(play, 500);
			play.ToLobby();
			play.Tap("BtnCash");
			play.Find("BtnBuy0").SendMessage("OnClick");
			Assert.NotNull(play.Find("Loading"));
			play.Do("wait 0.5");
			Assert.Null(play.Find("Loading"));
			Assert.Null(play.Find("PanelMessagebox"));
			Assert.Equal(500, Define._coin);
			Assert.Equal("500", play.Text("Coin"));
			Assert.Equal(0, Define._ispurchase);
			Assert.NotNull(play.Find("RemoveADCash"));
			Assert.Equal(500, SavedCoins());
		}
	}

	/// <summary>An owned purchase found at lobby start is restored: the button appears, consuming it grants 15000 coins, saved.</summary>
	[Fact]
	public void RestorePurchase()
	{
		using (Play play = new Play(server: "http://127.0.0.1:9"))
		{
			SaveAtTitle(play, 0);
			GoogleIAB.AddOwnedPurchase(Gold00);
			try
			{
				play.ToLobby();
				play.Tap("BtnQueryInventory");
				Assert.Null(play.Find("BtnQueryInventory"));
				play.Until(() => Define._coin == 15000, 2, "restored gold");
				play.Do("wait 0.5");
				Assert.Equal("15000", play.Text("Coin"));
				Assert.Null(play.Find("Loading"));
				Assert.Null(play.Find("PanelMessagebox"));
				Assert.Equal(1, Define._ispurchase);
				Assert.Equal(15000, SavedCoins());
			}
			finally
			{
				GoogleIAB.consumeProduct(Gold00);
			}
		}
	}

	/// <summary>Offline, billing is not asked and no restore button shows.</summary>
	[Fact]
	public void NoRestoreOffline()
	{
		using (Play play = new Play())
		{
			SaveAtTitle(play, 0);
			GoogleIAB.AddOwnedPurchase(Gold00);
			try
			{
				play.ToLobby();
				play.Do("wait 1");
				Assert.Null(play.Find("BtnQueryInventory"));
			}
			finally
			{
				GoogleIAB.consumeProduct(Gold00);
			}
		}
	}

	/// <summary>The review prompt opens only after a 10th stage when not yet reviewed; Yes pays 2000 once and opens the store.</summary>
	[Fact]
	public void ReviewReward()
	{
		using (Play play = new Play())
		{
			SaveAtTitle(play, 100);
			GameRuns._ClearStageNo = 9;
			play.ToLobby();
			Assert.Equal(-1, GameRuns._ClearStageNo);
			Assert.Equal(Localization.Get("Review"), play.Text("MessageText"));
			play.Tap("BtnYes");
			Assert.Equal("2100", play.Text("Coin"));
			Assert.Equal(1, Define._isreview);
			Assert.Contains("url: https://play.google.com/store/apps/details?id=" + Define.app_bundle_idnr, play.Output);
			Assert.Equal(2100, SavedCoins());
			Assert.Equal(1, Define._isreview);
			ReloadLobby(play, 14, 0);
			Assert.Null(play.Find("PanelMessagebox"));
			ReloadLobby(play, 19, 1);
			Assert.Null(play.Find("PanelMessagebox"));
		}
	}

	/// <summary>Clearing the last stage leads to the ending, which opens nightmare; the title then shows hard mode.</summary>
	[Fact]
	public void Ending()
	{
		using (Play play = new Play())
		{
			SaveAtTitle(play, 0, 99);
			ClearLastStage(play);
			Assert.Equal(1, Define._openedDifficult);
			Assert.Equal(0, Define._stageno);
			Define._openedDifficult = 0;
			Define._stageno = 99;
			Define.Instance.read_information();
			Assert.Equal(1, Define._openedDifficult);
			Assert.Equal(0, Define._stageno);
			for (int i = 0; i < 3; i++)
			{
				Assert.NotNull(play.Find("Ending" + i));
				play.Tap("BtnNext");
			}
			Assert.NotNull(play.Find("Ending3"));
			Assert.Null(play.Find("Notice"));
			play.Tap("BtnNext");
			Assert.NotNull(play.Find("Notice"));
			Assert.Contains("sound: Notice", play.Output);
			play.Tap("BtnExit");
			play.Until(() => Engine.CurrentScene == "GameTitle", 5, "title");
			Ready(play);
			Assert.Equal("title_hard", play.Find("Mode").GetComponent<UISprite>().spriteName);
		}
	}

	/// <summary>A later clear of the last stage keeps stage 99 and the ending's last slide goes straight to the title.</summary>
	[Fact]
	public void EndingAgain()
	{
		using (Play play = new Play())
		{
			SaveAtTitle(play, 0, 99, 1);
			ClearLastStage(play);
			Assert.Equal(99, Define._stageno);
			Define.Instance.read_information();
			Assert.Equal(99, Define._stageno);
			Assert.Equal(1, Define._openedDifficult);
			for (int i = 0; i < 4; i++)
			{
				play.Tap("BtnNext");
			}
			Assert.Null(play.Find("Notice"));
			Assert.NotNull(GameObject.FindObjectOfType<AutoFade>());
			play.Until(() => Engine.CurrentScene == "GameTitle", 5, "title");
		}
	}
}
