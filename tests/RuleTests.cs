using System.Collections.Generic;
using System.Reflection;
using GameDefine;
using UnityEngine;
using Xunit;

public class RuleTests
{
	static GCoin DropCoin(GameRuns runs, int dx, int gold)
	{
		Vector3 p = runs.player.transform.localPosition;
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Coin"));
		GCoin coin = go.GetComponent<GCoin>();
		coin.create_coin("", GClient.IDNR_COIN, (int)p.x + dx, (int)p.y, gold);
		return coin;
	}

	/// <summary>Walks a path back to its start: adjacent steps, no blocked tile, no cut corner; returns the start node.</summary>
	static iNode CheckPath(GStage stage, iNode node)
	{
		for (; node.prev != null; node = node.prev)
		{
			int dx = node.x - node.prev.x, dy = node.y - node.prev.y;
			Assert.True(System.Math.Abs(dx) <= 1 && System.Math.Abs(dy) <= 1 && (dx != 0 || dy != 0), "not a step");
			Assert.Equal(0, stage.GetMapValue(node.x, node.y));
			Assert.Equal(0, stage.GetMapValue(node.prev.x + dx, node.prev.y));
			Assert.Equal(0, stage.GetMapValue(node.prev.x, node.prev.y + dy));
		}
		return node;
	}

	/// <summary>A* on the battle map: a path around a blocked tile; of open entries with equal f the older is expanded first; an unreachable target gives a partial path once LIMIT_LOOP is hit; a hero's path ends in its goal's tile; the stage still finds paths after it is switched off and on.</summary>
	[Fact]
	public void FindPath()
	{
		using (Play play = new Play())
		{
			play.ToBattle();
			GStage stage = GStage.Instance;
			int bx = 0, by = 0;
			for (int y = 1; y < 38 && bx == 0; y++)
				for (int x = 2; x < 50 && bx == 0; x++)
					if (stage.GetMapValue(x, y) == 1 && stage.GetMapValue(x - 1, y) == 0) { bx = x; by = y; }
			Assert.True(bx > 0, "no blocked tile in Data/001");
			int tx = bx;
			while (stage.GetMapValue(tx, by) == 1) tx++;

			iNode node = stage.findPath(bx - 1, -by, tx, -by);
			Assert.True(node.x == tx && node.y == by, "target not reached");
			Assert.Equal(tx - bx + 3, node.g);
			iNode start = CheckPath(stage, node);
			Assert.True(start.x == bx - 1 && start.y == by);

			string tie = "";
			for (iNode n = stage.findPath(13, -1, 16, -4); n != null; n = n.prev) tie += " " + n.x + "," + n.y;
			Assert.Equal(" 16,4 16,3 16,2 16,1 15,1 14,1 13,1", tie);

			Vector3 p = GameRuns.GetRuns().player.transform.localPosition;
			int sx = (int)p.x / stage.GetTileWidth(), sy = (int)-p.y / stage.GetTileWidth();
			int farthest = 0;
			for (int y = 0; y < 38; y++)
				for (int x = 0; x < 51; x++)
					if (stage.GetMapValue(x, y) == 0) farthest = System.Math.Max(farthest, (x - bx) * (x - bx) + (y - by) * (y - by));
			iNode part = stage.findPath(sx, -sy, bx, -by);
			Assert.NotNull(part);
			Assert.False(part.x == bx && part.y == by, "blocked target reached");
			Assert.True(part.h < farthest, "search ran past LIMIT_LOOP to the far end of the map");
			start = CheckPath(stage, part);
			Assert.True(start.x == sx && start.y == sy);

			GPlayer player = GameRuns.GetRuns().player;
			Vector3 goal = new Vector3(p.x, p.y - 130, 0);
			player.findPath(goal);
			List<Vector2> path = (List<Vector2>)typeof(GClient).GetField("listPath", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player);
			Vector2 last = path[path.Count - 1];
			Assert.True(Mathf.Abs(last.x - goal.x) <= 20 && Mathf.Abs(last.y - goal.y) <= 20, "path ends outside the goal's tile: " + last);

			stage.gameObject.SetActive(false);
			stage.gameObject.SetActive(true);
			Assert.NotNull(stage.findPath(bx - 1, -by, tx, -by));
		}
	}

	/// <summary>Define.GetBezierCurv3D hands the quadratic curve's point back through outv.</summary>
	[Fact]
	public void BezierPoint()
	{
		using (Play play = new Play())
		{
			Vector3 p = Vector3.zero;
			Define.Instance.GetBezierCurv3D(ref p, Vector3.zero, new Vector3(1, 2, 0), new Vector3(2, 0, 4), 0.5f);
			Assert.Equal(new Vector3(1, 1, 1), p);
		}
	}

	/// <summary>Coins: within 50 collected once dropped, 50..150 fly to the player, farther stay and expire after 10 s unpaid.</summary>
	[Fact]
	public void CoinPickup()
	{
		using (Play play = new Play())
		{
			play.ToBattle();
			GameRuns runs = GameRuns.GetRuns();
			int gold = runs.GetCoins();
			GCoin near = DropCoin(runs, 30, 5);
			GCoin mid = DropCoin(runs, 100, 6);
			GCoin far = DropCoin(runs, 1500, 7);
			float created = Time.time;
			Vector3 farPos = far.transform.localPosition;
			play.Do("wait 0.4");
			Assert.NotNull(near);
			Assert.Equal(gold, runs.GetCoins());

			Vector3 nearPos = near.transform.localPosition;
			play.Until(() => near == null || !near.transform.localPosition.Equals(nearPos), 0.3f, "near coin collected");
			Assert.True(near == null, "near coin moved instead of being collected");
			Assert.Equal(gold + 5, runs.GetCoins());
			float d = Vector2.Distance(mid.transform.localPosition, runs.player.transform.localPosition);
			Assert.InRange(d, 50, 99);
			play.Until(() => mid == null, 0.5f, "flying coin collected");
			Assert.Equal(gold + 11, runs.GetCoins());

			play.Do("wait 1");
			Assert.Equal(farPos, far.transform.localPosition);
			play.Until(() => far == null, 10.5f, "far coin expired");
			Assert.InRange(Time.time - created, 10f, 10.2f);
			Assert.Equal(gold + 11, runs.GetCoins());
		}
	}

	/// <summary>The first hell wave follows stage progress and the opened difficulty; the fight row wraps.</summary>
	[Fact]
	public void HellStartWave()
	{
		using (Play play = new Play())
		{
			GameRuns._Mode = GameRuns.EWaveMode.TypeHell;
			Define._stageno = 84;
			Define.Instance.save_information();
			Engine.LoadScene("GameRuns");
			play.Do("wait 0.1");
			Assert.Equal(2, GameRuns.GetRuns().GetWavenoHell());

			Define._openedDifficult = 1;
			Define.Instance.save_information();
			Engine.LoadScene("GameRuns");
			play.Do("wait 4.5");
			GameRuns runs = GameRuns.GetRuns();
			Assert.Equal(10, runs.GetWavenoHell());
			Assert.Equal(CStageMobs.Instance.m_arrMobs[0].clearBonus, runs.GetCurrentStageMob().clearBonus);
		}
	}
}
