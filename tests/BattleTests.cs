/*
 * Drives the game end to end through a Play session to check battle rules. Battle enters the
 * lobby, lets a test change Define's fields, saves them, taps BtnBattle, waits for the GameRuns
 * scene with no AutoFade left, and returns GameRuns.GetRuns(). Run wraps play.Until so that on
 * every poll a gold-bat tutorial panel is closed with BtnClose before the test's condition is
 * checked. Tests steer with button taps and play.Do commands such as touch, release and wait. They
 * then assert on found objects, label texts, sound lines in play.Output and fields of the player,
 * monsters and guarder, some of them private fields reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GameDefine;
using GameHost;
using UnityEngine;
using Xunit;

public class BattleTests
{
	/// <summary>The lobby, the save set up, then the battle.</summary>
	static GameRuns Battle(Play play, Action setup = null)
	{
		play.ToLobby();
		if (setup != null)
		{
			setup();
		}
		Define.Instance.save_information();
		play.Tap("BtnBattle");
		play.Until(() => Engine.CurrentScene == "GameRuns" && GameObject.FindObjectOfType<AutoFade>() == null, 5, "battle");
		return GameRuns.GetRuns();
	}

	static void Run(Play play, Func<bool> condition, float maxSeconds, string what)
	{
		play.Until(() =>
		{
			if (play.Find("PanelTutorialGoldBat") != null)
			{
				play.Tap("BtnClose");
			}
			return condition();
		}, maxSeconds, what);
	}

	/// <summary>
	/// The invariant culture makes fractional coordinates come out with a dot on any machine
	/// culture.
	/// </summary>
	static void Touch(Play play, Vector3 screen)
	{
		play.Do(string.Format(CultureInfo.InvariantCulture, "touch {0} {1}", screen.x, screen.y));
	}

	static bool Ready(string button)
	{
		return Host.FindButton(button) != null;
	}

	/// <summary>Wave notice, the stage's monsters fought to a clear field, coins, result, next stage saved, lobby.</summary>
	[Fact]
	public void ClassicBattleClearsTheWaveAndSavesTheNextStage()
	{
		using (Play play = new Play())
		{
			GameRuns runs = Battle(play);
			// Read before any coin is picked up, so TotalGold can later be checked as this value
			// plus the coins gathered in the battle.
			int coin0 = Define._coin;
			Run(play, () => play.Find("PanelWaveStart") != null, 4, "wave notice");
			Assert.Equal("WAVE 1", play.Text("WaveText"));
			// Keyed by the monster object, so each monster is counted once however many polls see
			// it; grouping the names must give M00:3 M01:2 M02:1, six monsters, matching KillCount
			// 6.
			Dictionary<GameObject, string> seen = new Dictionary<GameObject, string>();
			Run(play, () =>
			{
				foreach (GameObject mob in GameObject.FindGameObjectsWithTag("Mob"))
				{
					seen[mob] = mob.GetComponent<GEnemy>().GetName();
				}
				return play.Find("PanelResult") != null;
			}, 120, "result");
			play.Do("wait 0.1");
			Assert.Equal("M00:3 M01:2 M02:1", string.Join(" ", seen.Values.GroupBy(n => n).OrderBy(g => g.Key).Select(g => g.Key + ":" + g.Count())));
			Assert.Empty(GameObject.FindGameObjectsWithTag("Mob"));
			Assert.Equal("6", play.Text("KillCount"));
			Assert.Equal("50", play.Text("ClearBonusGold"));
			int coins = runs.GetCoins();
			Assert.True(coins > 0, "no coin picked up");
			Assert.Equal((coin0 + coins).ToString(), play.Text("TotalGold"));
			play.Tap("BtnNext");
			play.Until(() => Engine.CurrentScene == "GameLobby" && GameObject.FindObjectOfType<AutoFade>() == null, 6, "lobby");
			Assert.Equal(1, Define._stageno);
			// The lobby total adds the 50 clear bonus to the battle's gold, e.g. 100 at the start
			// plus 7 picked up gives 157.
			Assert.Equal(coin0 + coins + 50, Define._coin);
			Assert.Equal(Define._coin.ToString(), play.Text("Coin"));
		}
	}

	/// <summary>Pause and resume, touch to move, touch to target, skill button and cooldown, locked skills, swipe spin.</summary>
	[Fact]
	public void BattleControlsMoveTargetSkillSpinAndPause()
	{
		using (Play play = new Play())
		{
			GameRuns runs = Battle(play, () => Define._stageno = 14);
			GPlayer player = runs.player;
			Run(play, () => GameObject.FindGameObjectsWithTag("Mob").Length > 0, 6, "fight");
			play.Tap("BtnPause");
			Assert.Equal(GameRuns.EState.ST_PAUSE, runs.gamestate);
			Assert.NotNull(play.Find("PanelPause"));
			GameObject anyMob = GameObject.FindGameObjectsWithTag("Mob")[0];
			// With the battle paused, a monster's y and Time.time must both be unchanged after a
			// one-second wait.
			float y0 = anyMob.transform.position.y;
			float paused = Time.time;
			play.Do("wait 1");
			Assert.Equal(y0, anyMob.transform.position.y);
			Assert.Equal(paused, Time.time);
			play.Tap("BtnResume");
			Assert.Equal(GameRuns.EState.ST_RUNNING, runs.gamestate);
			Assert.Equal(1f, Time.timeScale);
			Assert.Null(play.Find("PanelPause"));

			float x0 = player.transform.position.x;
			// A touch and release to the right of the player must set a move point 200 world units
			// right of the player's starting x, checked to one decimal place.
			play.Do("touch 680 320", "release");
			Assert.NotNull(play.Find("MovePoint"));
			Assert.Equal(x0 + 200, runs.m_movepoint.transform.position.x, 1);
			play.Do("wait 1");
			Assert.True(player.transform.position.x > x0 + 100, "player did not move");

			// A monster counts as on screen when it is under 300 units across and under 250 units
			// up or down from the player.
			Func<GameObject, bool> onScreen = m => Math.Abs(m.transform.position.x - player.transform.position.x) < 300 && Math.Abs(m.transform.position.y - player.transform.position.y) < 250;
			Run(play, () => GameObject.FindGameObjectsWithTag("Mob").Any(onScreen), 30, "monster on screen");
			GEnemy target = GameObject.FindGameObjectsWithTag("Mob").First(onScreen).GetComponent<GEnemy>();
			Vector3 p = target.transform.position;
			// The touch aims at the collider's centre height above the monster's position and is
			// turned into screen coordinates through Camera.main, so the tap lands on the
			// collider's centre.
			Touch(play, Camera.main.WorldToScreenPoint(new Vector3(p.x, p.y + ((BoxCollider)target.collider).center.y, 0)));
			play.Do("release");
			Assert.Same(target, player.GetEnemyTarget());
			Assert.NotNull(play.Find("AttackFocus"));

			Assert.False(Ready("BtnSkill0"));
			Run(play, () => Ready("BtnSkill0"), 25, "skill 0 ready");
			play.Tap("BtnSkill0");
			// Player state 4 follows the skill tap, 6 follows the spin, and the wait for a state
			// below 3 is taken as the skill being over.
			Assert.Equal(4, player.state);
			Assert.Equal(0f, runs.m_ProgressSkill[0].value);
			Assert.False(Ready("BtnSkill0"));
			Assert.Contains("sound: tonado", play.Output);
			Assert.False(Ready("BtnSkill1") || Ready("BtnSkill2"));
			Assert.NotNull(play.Find("LockSkill1"));
			Assert.NotNull(play.Find("LockSkill2"));

			Run(play, () => player.state < 3, 5, "skill over");
			Vector3 c = Camera.main.WorldToScreenPoint(player.transform.position);
			// Fourteen touches 28 degrees apart on a 150-pixel circle round the player sweep 13 ×
			// 28 = 364 degrees, a little over a full turn, before the release.
			for (int k = 0; k < 14; k++)
			{
				double a = k * 28 * Math.PI / 180;
				Touch(play, new Vector3(c.x + 150 * (float)Math.Cos(a), c.y + 150 * (float)Math.Sin(a), 0));
			}
			play.Do("release");
			Assert.Equal(6, player.state);
			Assert.Contains("sound: rotat", play.Output);

			Run(play, () => Ready("BtnSkill0"), 21, "skill 0 cooled down");
			// After the cooldown, skill 0's gauge is full while the gauge of the locked skill 1
			// stays at 0.
			Assert.Equal(1f, runs.m_ProgressSkill[0].value);
			Assert.Equal(0f, runs.m_ProgressSkill[1].value);
		}
	}

	/// <summary>The boss stage's panel and meteors with camera shake, a hero's death, grave and revival, fallen allies and guarder stay down, the guarder's fall and the failed panel; the hell top score stays.</summary>
	[Fact]
	public void BossMeteorsKillAHeroWhoRevivesThenTheGuarderFalls()
	{
		using (Play play = new Play())
		{
			GameRuns runs = Battle(play, () => Define._stageno = 9);
			GPlayer player = runs.player;
			Run(play, () => play.Find("PanelBossAppear") != null, 60, "boss panel");
			Assert.Contains(GameObject.FindGameObjectsWithTag("Mob"), m => m.name == "M33");
			Run(play, () => play.Find("Bossattack") != null, 10, "meteor");
			Assert.Contains("sound: bossattack", play.Output);
			// Dropping the hero to 1 HP lets the meteor kill him, so his death, grave and revival
			// can be checked.
			player.chp = 1;
			Transform camera = runs.m_mainCamera.transform;
			Vector3 cam0 = camera.localPosition;
			Run(play, () => camera.localPosition.x != cam0.x || camera.localPosition.y != cam0.y, 2, "camera shake");
			// The shake must offset the camera's local position by -2 in x and -4 in y.
			Assert.Equal(cam0.x - 2, camera.localPosition.x);
			Assert.Equal(cam0.y - 4, camera.localPosition.y);
			Assert.Equal(-1, player.life);
			// The last object named HeroGrave in Engine.Objects is taken as this death's grave.
			GameObject grave = Engine.Objects.Last(o => o != null && o.name == "HeroGrave");
			Assert.Equal(player.transform.position.x, grave.transform.position.x);
			Assert.Null(play.Find("PlayerAnim"));
			Assert.Equal("19", play.Text("PlayerReviveTime"));
			Assert.Equal("play_hero00_01", player.m_portrait.spriteName);
			// The huge hit is retried on every poll until a call returns 1, the kill result, so
			// the ally goes down even if earlier calls are refused.
			Run(play, () => runs.jupalgae.setDamagePointWithPoint(1000000) == 1, 5, "ally 1 down");
			Run(play, () => runs.saojung.setDamagePointWithPoint(1000000) == 1, 5, "ally 2 down");
			play.Do("wait 2");
			Assert.Equal(0f, runs.jupalgae.chp);
			Assert.Equal(0f, runs.saojung.chp);
			// grave == null uses the overridden equality, which is also true once the grave has
			// been destroyed.
			Run(play, () => grave == null, 25, "revival");
			Assert.Equal(0, player.life);
			Assert.NotNull(play.Find("PlayerAnim"));
			Assert.Null(play.Find("PlayerReviveTime"));
			Assert.Equal("play_hero00_00", player.m_portrait.spriteName);

			// Damage of the guarder's current HP plus one, retried each poll until a call reports
			// the kill with 1.
			Run(play, () => runs.guarder.setDamagePointWithPoint((int)runs.guarder.chp + 1) == 1, 5, "guarder hit");
			Run(play, () => play.Find("GameOverAnim") != null, 3, "game over");
			Assert.Equal(GameRuns.EState.ST_OVERS, runs.gamestate);
			Assert.Contains("sound: overgame", play.Output);
			// The failed panel is absent the moment the game-over animation shows, and must appear
			// within the next 4 seconds.
			Assert.Null(play.Find("PanelResultFailed"));
			Run(play, () => play.Find("PanelResultFailed") != null, 4, "failed panel");
			Assert.Equal(0f, runs.guarder.chp);
			// Exactly one herodie line must appear in the whole output.
			Assert.Single(play.Output.Split('\n'), l => l == "sound: herodie");
			Assert.True(runs.kill_count > 0, "no kills");
			Assert.Equal(0, Define._topkillno);
		}
	}

	/// <summary>A stage with a raid: the warning, the raid wave, the result, then the bonus panel leads to the lobby.</summary>
	[Fact]
	public void RaidStageWarnsFightsTheRaidWaveAndEndsWithTheBonusPanel()
	{
		using (Play play = new Play())
		{
			GameRuns runs = Battle(play, () => Define._stageno = 1);
			Run(play, () => play.Find("PanelWarning") != null, 90, "raid warning");
			Assert.Empty(GameObject.FindGameObjectsWithTag("Mob"));
			Assert.Null(play.Find("PanelResult"));
			Run(play, () => play.Find("PanelWarning") == null && GameObject.FindGameObjectsWithTag("Mob").Length > 0, 5, "raid wave");
			Run(play, () => play.Find("PanelResult") != null, 90, "result");
			play.Do("wait 0.1");
			// The raid stage ends with 12 kills and a 70 clear bonus, against 6 and 50 in the
			// classic test.
			Assert.Equal("12", play.Text("KillCount"));
			Assert.Equal("70", play.Text("ClearBonusGold"));
			play.Tap("BtnNext");
			Run(play, () => play.Find("PanelBonusGame") != null, 2, "bonus panel");
			play.Tap("BtnNext");
			play.Until(() => Engine.CurrentScene == "GameLobby" && GameObject.FindObjectOfType<AutoFade>() == null, 6, "lobby");
			// The stage number goes from the 1 set in setup to 2 after the bonus panel.
			Assert.Equal(2, Define._stageno);
		}
	}

	/// <summary>Skill rules: a skill with level 0 stays locked, the cool-time upgrade shortens each cooldown, and a paused battle refuses skills.</summary>
	[Fact]
	public void SkillsUnlockByLevelAndCoolDownWithTheUpgrade()
	{
		using (Play play = new Play())
		{
			GameRuns runs = Battle(play, () =>
			{
				// MagicStick level 1 unlocks skill 1 while skill 2 stays locked; CoolTime level 10
				// is the upgrade whose shorter cooldowns the timings below measure.
				Define._Hero0MagicStickLv = 1;
				Define._Hero0CoolTimeLv = 10;
			});
			Run(play, () => runs.gamestate == GameRuns.EState.ST_RUNNING, 6, "fight");
			float t0 = Time.time;
			Assert.Null(play.Find("LockSkill1"));
			Assert.NotNull(play.Find("LockSkill2"));
			Run(play, () => Ready("BtnSkill1"), 12, "skill 1 ready");
			// Skill 1 is expected ready about 10 seconds after the fight starts and skill 0 about
			// 13, with skill 0's remaining-time label showing 2 at the 10-second mark.
			Assert.InRange(Time.time - t0, 9.9f, 10.2f);
			Assert.False(Ready("BtnSkill0"));
			Assert.Equal("2", play.Text("RemainSkillTime0"));
			Assert.Null(play.Find("RemainSkillTime2"));
			Assert.Equal(0f, runs.m_ProgressSkill[2].value);
			play.Tap("BtnPause");
			// Tapped while paused, skill 1 must not start: the player's state is not 3 and the
			// skill's gauge stays full.
			play.Tap("BtnSkill1");
			Assert.NotEqual(3, runs.player.state);
			Assert.Equal(1f, runs.m_ProgressSkill[1].value);
			play.Tap("BtnResume");
			Run(play, () => Ready("BtnSkill0"), 4, "skill 0 ready");
			Assert.InRange(Time.time - t0, 12.9f, 13.3f);
			Assert.False(Ready("BtnSkill2"));
		}
	}

	/// <summary>GEnemy: a monster whose walk brings it in range of its target is set on its waypoint in that frame.</summary>
	[Fact]
	public void MonsterInRangeStepsOntoItsWaypoint()
	{
		using (Play play = new Play())
		{
			Battle(play, () => Define._stageno = 14);
			// The private target_cp field of GClient is read by reflection as the monster's
			// waypoint.
			FieldInfo waypoint = typeof(GClient).GetField("target_cp", BindingFlags.NonPublic | BindingFlags.Instance);
			Dictionary<GEnemy, float> walking = new Dictionary<GEnemy, float>();
			int arrivals = 0;
			Run(play, () =>
			{
				foreach (GameObject mob in GameObject.FindGameObjectsWithTag("Mob"))
				{
					GEnemy e = mob.GetComponent<GEnemy>();
					float hp;
					// a hit can turn it to another target, and then it stops where it is
					if (e.state == 2 && walking.TryGetValue(e, out hp) && hp == e.chp)
					{
						// An arrival is a monster in state 2 now that was in state 1 on the
						// previous poll with the same HP; its position must then equal the
						// waypoint exactly.
						Vector3 p = (Vector3)waypoint.GetValue(e);
						Assert.Equal(p.x, mob.transform.localPosition.x);
						Assert.Equal(p.y, mob.transform.localPosition.y);
						arrivals++;
					}
					// Every monster is removed and re-added only while in state 1, so the map
					// holds just what the previous poll saw walking.
					walking.Remove(e);
					if (e.state == 1)
					{
						walking[e] = e.chp;
					}
				}
				return arrivals >= 2;
			}, 80, "monsters in range");
		}
	}

	/// <summary>GEnemy.setDamagePoint: stun at the harm threshold, knock-back one tile away from the player at the damage threshold, the HP bar holds at the HP lost, a kill returns 1 and drops the kind's coins, a dead monster takes nothing.</summary>
	[Fact]
	public void MonsterDamageStunsKnocksBackAndKillsDroppingACoin()
	{
		using (Play play = new Play())
		{
			GameRuns runs = Battle(play);
			Run(play, () => GameObject.FindGameObjectsWithTag("Mob").Any(m => m.name == "M00"), 6, "M00");
			// Pausing first keeps the monster and player still while the hits are dealt directly.
			play.Tap("BtnPause");
			GEnemy mob = GameObject.FindGameObjectsWithTag("Mob").First(m => m.name == "M00").GetComponent<GEnemy>();
			GClient hero = runs.jupalgae;
			Func<float, int> hit = atk =>
			{
				hero.atkp = atk;
				return mob.setDamagePoint(hero);
			};
			// Hits of 11, then 1 and 8 more (12 and 20 in all), move the monster through states 1,
			// 5 and 4.
			Assert.Equal(0, hit(11));
			Assert.Equal(29f, mob.chp);
			Assert.Equal(1, mob.state);
			hit(1);
			Assert.Equal(5, mob.state);
			Vector3 before = mob.transform.position;
			Vector3 player = runs.player.transform.position;
			hit(8);
			Assert.Equal(4, mob.state);
			play.Tap("BtnResume");
			play.Do("wait 0.1");
			// The HP bar's animation time must equal the share of HP lost, to three decimals; e.g.
			// chp 20 of mhp 40 gives 0.5.
			Assert.Equal(1 - mob.chp / mob.mhp, mob.m_hpGage.progressBarAnimation["progress"].normalizedTime, 3);
			Vector3 after = mob.transform.position;
			// The knock-back moves the monster 40 units, and its distance from the player grows by
			// more than 39.
			Assert.Equal(40f, Vector2.Distance(new Vector2(before.x, before.y), new Vector2(after.x, after.y)), 1);
			Assert.True(Vector2.Distance(new Vector2(after.x, after.y), new Vector2(player.x, player.y)) > Vector2.Distance(new Vector2(before.x, before.y), new Vector2(player.x, player.y)) + 39);
			int kills = runs.kill_count;
			// A kill returns 1, sets life to -1, adds one kill and leaves a coin worth 2 at the
			// monster's x.
			Assert.Equal(1, hit(100));
			Assert.Equal(-1, mob.life);
			Assert.Equal(kills + 1, runs.kill_count);
			GCoin coin = play.Find("Coin").GetComponent<GCoin>();
			Assert.Equal(2, coin.GetCoin());
			Assert.Equal((int)after.x, (int)coin.transform.position.x);
			// A second kill-sized hit on the dead monster returns 0 and drops no second coin.
			Assert.Equal(0, hit(100));
			Assert.Single(Engine.Objects, o => o != null && o.name == "Coin");
			play.Do("wait 0.1");
			// After 0.1 s the monster equals null through the overridden equality, meaning it has
			// been destroyed.
			Assert.True(mob == null);
		}
	}

	/// <summary>GGuarder's barrier: it absorbs hits first, only the overflow costs HP and staggers, hits while staggered are ignored, an overflow of half the HP makes the guarder flee with the warning, and with nowhere farther to flee it lands and stands.</summary>
	[Fact]
	public void GuarderBarrierAbsorbsFirstAndHeavyDamageMakesItFlee()
	{
		using (Play play = new Play())
		{
			// HolyGrace level 4 gives the guarder a 300-point barrier, as the label shows.
			GameRuns runs = Battle(play, () => Define._Hero1HolyGraceLv = 4);
			GGuarder guarder = runs.guarder;
			Run(play, () => runs.gamestate == GameRuns.EState.ST_RUNNING, 6, "fight");
			Assert.Equal("300 / 300", play.Text("GuarderBarrier"));
			float hp = guarder.chp;
			// 290 is fully absorbed: HP is unchanged, the barrier drops to 300 - 290 = 10, and
			// there is no stagger.
			Assert.Equal(0, guarder.setDamagePointWithPoint(290));
			Assert.Equal(hp, guarder.chp);
			Assert.Equal("10 / 300", play.Text("GuarderBarrier"));
			Assert.Equal(GGuarder.STATE.IS_IDLE_INIT, guarder.state);
			// 40 spends the last 10 of barrier and puts the overflow of 40 - 10 = 30 on HP and
			// into damageno, then staggers the guarder.
			guarder.setDamagePointWithPoint(40);
			Assert.Equal(hp - 30, guarder.chp);
			Assert.Equal(30, runs.damageno);
			Assert.Equal("0 / 300", play.Text("GuarderBarrier"));
			Assert.Equal(GGuarder.STATE.IS_DAMAGED, guarder.state);
			// While staggered, a hit of 100 is ignored entirely.
			Assert.Equal(0, guarder.setDamagePointWithPoint(100));
			Assert.Equal(hp - 30, guarder.chp);
			Run(play, () => guarder.state == GGuarder.STATE.IS_IDLE_INIT, 2, "stagger over");
			Vector3 home = guarder.transform.position;
			hp = guarder.chp;
			// With the barrier at 0, all 260 reaches HP and sets IS_ENTERING, then IS_MOVING with
			// the Warning shown.
			guarder.setDamagePointWithPoint(260);
			Assert.Equal(hp - 260, guarder.chp, 1);
			Assert.Equal(GGuarder.STATE.IS_ENTERING, guarder.state);
			Run(play, () => guarder.state == GGuarder.STATE.IS_MOVING, 2, "flight");
			Assert.NotNull(play.Find("Warning"));
			Run(play, () => guarder.state == GGuarder.STATE.IS_IDLE_INIT, 20, "flight over");
			Assert.True(Vector2.Distance(new Vector2(home.x, home.y), new Vector2(guarder.transform.position.x, guarder.transform.position.y)) > 100, "guarder did not flee");

			// GetValue returns the guarder's own array, so setting every flee point to its current
			// position leaves it nowhere farther to run.
			Vector2[] flee = (Vector2[])typeof(GGuarder).GetField("iRunAway", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(guarder);
			for (int i = 0; i < flee.Length; i++)
			{
				flee[i] = new Vector2(guarder.transform.position.x, guarder.transform.position.y);
			}
			// HP is refilled before the 300 hit, which still starts a flight (IS_ENTERING) but
			// must end standing in IS_IDLE_INIT within 2 seconds.
			guarder.chp = guarder.getMaxHP();
			guarder.setDamagePointWithPoint(300);
			Assert.Equal(GGuarder.STATE.IS_ENTERING, guarder.state);
			Run(play, () => guarder.state == GGuarder.STATE.IS_IDLE_INIT, 2, "landing with nowhere to flee");
		}
	}
}
