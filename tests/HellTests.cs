/*
 * Tests of hell mode that drive the game through the Play harness. ToHell sets the hell-gate
 * value, saves it, and enters the battle from the title. The tests then force kills with
 * TempClearGame and read the result from labels, coins and GameRuns state. Saved values are
 * checked by zeroing a static and reading the save back.
 */
using System.Globalization;
using System.Linq;
using GameDefine;
using UnityEngine;
using Xunit;

public class HellTests
{
	/// <summary>Opens the hell gate in the save, then the title's hell button into the battle.</summary>
	static GameRuns ToHell(Play play)
	{
		// Saved before the title loads, so the title finds the gate open and shows no HellLock.
		Define._hellgate = 1;
		Define.Instance.save_information();
		play.ToTitle();
		Assert.Null(play.Find("HellLock"));
		play.Tap("BtnHellGame");
		// Waiting for AutoFade to disappear as well keeps later taps and waits from landing during
		// the fade.
		play.Until(() => Engine.CurrentScene == "GameRuns" && GameObject.FindObjectOfType<AutoFade>() == null, 5, "hell battle");
		Assert.Equal(GameRuns.EWaveMode.TypeHell, GameRuns._Mode);
		return GameRuns.GetRuns();
	}

	/// <summary>Hell notice, kill label, double gold, waves cycling stagehell with raised stats on the wrap, hell result after two passes with the top score saved.</summary>
	[Fact]
	public void HellRun()
	{
		using (Play play = new Play())
		{
			GameRuns runs = ToHell(play);
			play.Do("wait 2.5");
			Assert.Equal("HELL MODE", play.Text("WaveText"));
			Assert.Contains("sound: mob", play.Output);
			play.Until(() => GameObject.FindGameObjectsWithTag("Mob").Length > 0, 8, "mobs");
			runs.TempClearGame(0);
			int kills = runs.kill_count;
			Assert.True(kills > 0, "no kills");
			Assert.Equal(kills + "KILL", play.Text("HellCurrentKillNum"));

			int gold = runs.GetCoins();
			Vector3 p = runs.player.transform.localPosition;
			GameObject coin = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Coin"));
			// The coin carries 10 gold, yet the next assertion expects 20, which is the hell-mode
			// doubling.
			coin.GetComponent<GCoin>().create_coin("", GClient.IDNR_COIN, (int)p.x + 10, (int)p.y, 10);
			play.Do("wait 0.7");
			Assert.Equal(gold + 20, runs.GetCoins());
			// TotalGold is the saved total plus this run's gold, not the run gold alone.
			Assert.Equal((Define._coin + gold + 20).ToString(), play.Text("TotalGold"));

			int count = CStageMobs.Instance.m_arrMobs.Count;
			Assert.Equal(10, count);
			float chp = CMobInfo.Instance.getMonsterInfo(0).chp;
			// With count 10 this runs waves 1 to 19. The row is wave % count, so wave 12 uses row
			// 2. From wave 10 on, the row index wraps and the monster's chp must be doubled.
			for (int wave = 1; wave < count * 2; wave++)
			{
				play.Until(() => runs.GetWavenoHell() == wave, 5, "hell wave " + wave);
				Assert.Equal(CStageMobs.Instance.m_arrMobs[wave % count].clearBonus, runs.GetCurrentStageMob().clearBonus);
				// The last argument compares the floats to 3 decimal places.
				Assert.Equal(wave < count ? chp : chp * 2, CMobInfo.Instance.getMonsterInfo(0).chp, 3);
				runs.TempClearGame(0);
			}
			// The result appears only after the twentieth clear, which is two full passes of the
			// 10 rows.
			play.Until(() => play.Find("PanelResultFailedHell") != null, 5, "hell result");
			Assert.Equal(GameRuns.EState.ST_OVERS, runs.gamestate);
			play.Do("wait 3");
			Assert.Equal(count * 2, runs.GetWavenoHell());
			Assert.NotNull(play.Find("NewTopScore"));
			Assert.Equal(kills.ToString(), play.Text("TopScore"));
			// Zeroing first means the next assertion can pass only if read_information loads the
			// saved top score.
			Define._topkillno = 0;
			Define.Instance.read_information();
			Assert.Equal(kills, Define._topkillno);
			Assert.Empty(GameObject.FindGameObjectsWithTag("Mob"));
			Assert.Equal(kills.ToString(), play.Text("CurKillCount"));
			Assert.Equal(runs.GetCoins().ToString(), play.Text("CurGetGold"));
			Assert.Equal(runs.GetCoins(), Define._coin);
		}
	}

	/// <summary>The first gold bat freezes time under its notice until closed; tapping the bat pays a coin of 30 + 2 a stage.</summary>
	[Fact]
	public void GoldBat()
	{
		using (Play play = new Play())
		{
			GameRuns runs = ToHell(play);
			// Up to 180 s of game time is allowed before the first gold bat appears.
			play.Until(() => play.Find("PanelTutorialGoldBat") != null, 180, "gold bat notice");
			Assert.Contains("sound: goldbat", play.Output);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(1, PlayerPrefs.GetInt("TutorialGoldBat", 0));
			float frozen = Time.time;
			play.Do("wait 4");
			// With timeScale at 0, game time does not advance during the 4 s wait.
			Assert.Equal(frozen, Time.time);
			Assert.Null(play.Find("M39"));

			play.Tap("BtnClose");
			Assert.Equal(1f, Time.timeScale);
			play.Until(() => play.Find("M39") != null, 3.5f, "gold bat");
			GameObject bat = play.Find("M39");
			Vector3 s = Vector3.zero;
			// Polls until the bat's screen point is inside these margins, so the touch at s lands
			// on it.
			play.Until(() =>
			{
				s = runs.m_mainCamera.WorldToScreenPoint(bat.transform.position);
				return s.x > 60 && s.x < 900 && s.y > 60 && s.y < 580;
			}, 3, "gold bat on screen");
			// InvariantCulture keeps a dot as the decimal separator in the command text.
			play.Do(string.Format(CultureInfo.InvariantCulture, "touch {0} {1}", s.x, s.y), "release");
			Assert.Contains("sound: goldbox", play.Output);
			play.Until(() => bat == null, 4, "gold bat gone");
			// Takes the newest live GCoin as the one the bat paid.
			GCoin paid = Engine.Objects.Where(o => o != null).Select(o => o.GetComponent<GCoin>()).LastOrDefault(c => c != null);
			Assert.NotNull(paid);
			// For example, at stage 5 the coin is 30 + 10 = 40.
			Assert.Equal(30 + Define._stageno * 2, paid.GetCoin());
		}
	}

	/// <summary>Hell game over (guarder down just after a clear): hell result panel with a new top score, saved.</summary>
	[Fact]
	public void HellTopScore()
	{
		using (Play play = new Play())
		{
			GameRuns runs = ToHell(play);
			play.Until(() => runs.kill_count > 0, 20, "a kill");
			runs.TempClearGame(0);
			play.Until(() => GameObject.FindGameObjectsWithTag("Mob").Length == 0, 3, "field clear");
			play.Do("wait 0.5");
			// Retried each frame until the damage call returns 1.
			play.Until(() => runs.guarder.setDamagePointWithPoint(1000000) == 1, 5, "guarder hit");
			play.Until(() => runs.gamestate == GameRuns.EState.ST_OVERS, 5, "game over");
			int kills = runs.kill_count;
			// The top score is already stored at game over, before the result panel shows.
			Assert.Equal(kills, Define._topkillno);
			play.Until(() => play.Find("PanelResultFailedHell") != null, 6, "hell result");
			play.Do("wait 0.1");
			Assert.NotNull(play.Find("NewTopScore"));
			Assert.Equal(kills.ToString(), play.Text("CurKillCount"));
			Assert.Equal(kills.ToString(), play.Text("TopScore"));
			Define._topkillno = 0;
			Define.Instance.read_information();
			Assert.Equal(kills, Define._topkillno);
		}
	}
}
