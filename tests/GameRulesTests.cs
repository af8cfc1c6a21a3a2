/*
 * Checks the rules of a run by playing the Game scene in this process. Each test builds a fresh
 * GameScene inside a using block, usually starts the run and clears the lane so that only objects
 * it places itself are there, then advances frames and reads static game state: GameStateManager,
 * GameAttribute.instance and the manager singletons. Some tests push that state directly, by
 * adding distance, granting power-ups, pressing keys or reaching a private field, to get to a case
 * without playing up to it.
 */
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The rules the run rests on.
	/// </summary>
	public class GameRulesTests
	{
		[Fact]
		public void LevelRisesAtTheDistanceThresholdsOfTheMode()
		{
			// A single-player run starts at Veasy; a two-player run, below, starts at Stupid.
			using (GameScene scene = new GameScene().Start().ClearLane())
			{
				Assert.Equal(GameLevel.Veasy, scene.Game.GetCurGameLevel());
				// The added distances add up, so the totals are 300, 1000 and 2000 metres when
				// Easy, Normal and Hard are expected.
				float[] steps = { 300, 700, 1000 };
				GameLevel[] levels = { GameLevel.Easy, GameLevel.Normal, GameLevel.Hard };
				for (int i = 0; i < steps.Length; i++)
				{
					GameStateManager.PlusDistance(steps[i]);
					// Twelve frames give the game time to see the new distance before the level is
					// read.
					scene.Frames(12);
					Assert.Equal(levels[i], scene.Game.GetCurGameLevel());
				}
				// The speed is expected to follow GameConfig.GetPlayerSpeed of the whole distance,
				// here 2000 metres.
				Assert.Equal(GameConfig.GetPlayerSpeed(GameStateManager.TotalDistance), scene.Game.speed);
				// Contains with a filter passes when at least one of the strings matches, so
				// either a "Speed up!" label or a "2000M" label is enough.
				Assert.Contains(new[] { "Speed up!", "2000M" }, t => PlayerLoop.Objects.Any(o => o.GetComponent<UILabel>() != null && o.GetComponent<UILabel>().text == t));
			}
			using (GameScene scene = new GameScene(false).Start())
			{
				Assert.Equal(GameLevel.Stupid, scene.Game.GetCurGameLevel());
			}
		}

		[Fact]
		public void PatternsAreDrawnWithoutRepeatsUntilThePoolEmpties()
		{
			using (GameScene scene = new GameScene().Start().ClearLane())
			{
				PatternManager patterns = PatternManager.instance;
				patterns.ClearLinePool();
				// Two draws are expected to empty the pool; the names are sorted first because the
				// draw order is not fixed.
				List<string> drawn = Enumerable.Range(0, 2).Select(i => patterns.GetNextLanePatterSource().name).ToList();
				Assert.Equal(new[] { "veasy_a", "veasy_b" }, drawn.OrderBy(n => n));
				Assert.Empty(patterns.currentLinePool);
				// With the pool empty, the next draw still returns a veasy_ pattern.
				Assert.StartsWith("veasy_", patterns.GetNextLanePatterSource().name);
			}
		}

		[Fact]
		public void LaneObjectsDespawnThirtyMetresBehindAndBackdropsFortySeven()
		{
			using (GameScene scene = new GameScene().Start().ClearLane())
			{
				// Relative to the left runner: near is 28 metres behind, inside the 30-metre limit
				// for lane objects, and far is 33 metres behind, past it.
				Transform near = scene.Place("ObstaclePool", "O_Deng", 1.6f, -28);
				Transform far = scene.Place("ObstaclePool", "O_Deng", 1.6f, -33);
				Transform backdrop = PoolManager.Pools["BackdropPool"].Spawn("B_City_1");
				// The backdrop is 40 metres behind, which is still inside its 47-metre limit, so
				// it stays.
				backdrop.position = new Vector3(0, 0, scene.Left.transform.position.z - 40);
				RunnerSystem runner = RunnerSystem.instance;
				// The placed objects are added by reflection to the runner's private
				// _onlineObjects list, so the Despawn pass looks at them.
				List<Transform> online = (List<Transform>)typeof(RunnerSystem).GetField("_onlineObjects", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(runner);
				online.AddRange(new[] { near, far, backdrop });
				// The runner's current position is set to the left runner's z, so the distances
				// behind are measured from there.
				runner.UpdateCurPos(scene.Left.transform.position.z);
				runner.gameObject.SendMessage("Despawn");
				Assert.True(near.gameObject.activeInHierarchy);
				Assert.False(far.gameObject.activeInHierarchy);
				Assert.True(backdrop.gameObject.activeInHierarchy);
			}
		}

		[Fact]
		public void BackdropsOfTheNextStreetLieEndToEnd()
		{
			using (GameScene scene = new GameScene().Start())
			{
				// Runs until backdrops of more than one size have spawned, then R is pressed and
				// two frames pass before the hutong backdrops are read.
				scene.RunUntil(() => GameTests.Spawned("BackdropPool").Select(t => t.GetComponent<BackdropInfo>().size).Distinct().Count() > 1);
				PlayerLoop.PressKey(KeyCode.R);
				scene.Frames(2);
				float[] z = GameTests.Spawned("HtBackdropPool").Select(t => t.position.z).OrderBy(p => p).ToArray();
				Assert.True(z.Length > 2);
				for (int i = 1; i < z.Length; i++)
				{
					// Sorted by z, each backdrop of that street is expected to begin 25 metres
					// after the one before, to two decimal places.
					Assert.Equal(z[i - 1] + 25, z[i], 2);
				}
			}
		}

		[Fact]
		public void MagnetTakesACoinFromTheNearerRunner()
		{
			using (GameScene scene = new GameScene(false).Start().ClearLane())
			{
				// Two-player run: the right runner's lane is x 1.6, where the coins are placed,
				// and the left runner's is -1.6.
				PlayerController right = scene.Game.GetRightPlayer();
				// Only the left runner has the magnet, so the coin placed in the other runner's
				// lane is expected to reach the left runner.
				scene.Left.CollectPowerUp(PowerUpType.Zhangyu, null);
				scene.Place("CoinPool", "P_Coin", 1.6f, 6);
				scene.Frames(30);
				Assert.Equal(1, scene.Left.Coin);
				Assert.Equal(0, right.Coin);

				// Now both runners hold the magnet and the next coin goes to the right runner, the
				// one nearer to it.
				right.CollectPowerUp(PowerUpType.Zhangyu, null);
				scene.Place("CoinPool", "P_Coin", 1.6f, 6);
				scene.Frames(30);
				Assert.Equal(1, right.Coin);
			}
		}

		[Fact]
		public void RewardBarFillsWithCoinsOfBothRunners()
		{
			using (GameScene scene = new GameScene(false).Start().ClearLane())
			{
				// 150 coins, 75 to each runner, are expected to fill the bar half way, so the bar
				// counts the coins of both runners against a full bar of 300.
				for (int i = 0; i < 150; i++)
				{
					(i % 2 == 0 ? scene.Left : scene.Game.GetRightPlayer()).CollectPowerUp(PowerUpType.Coin, null);
				}
				scene.Frames(12);
				Assert.Equal(0.5f, scene.Find("Reward").GetComponent<UIProgressBar>().value);
				// At half the bar the reward scene is not open yet.
				Assert.False(GameAttribute.instance.isRewardScene);
			}
		}

		[Fact]
		public void SceneSwitchBanksScoreCoinsLivesAndDistance()
		{
			using (GameScene scene = new GameScene().Start().ClearLane())
			{
				// Sixty frames of running give a distance and a score to carry over.
				scene.Frames(60);
				scene.Left.CollectPowerUp(PowerUpType.Coin, null);
				// One hit takes the left runner from three lives to two.
				scene.Left.GetHurt(1);
				int score = scene.Left.Score;
				float distance = GameStateManager.TotalDistance;
				// K switches the street; the wait ends once the hutong scene has its runner back
				// at z 0.
				PlayerLoop.PressKey(KeyCode.K);
				scene.RunUntil(() => GameAttribute.instance.CurrentScene == SceneType.tHutong && scene.Left != null && scene.Left.transform.position.z == 0);
				Assert.Equal(1, GameStateManager.LeftTotalCoin);
				Assert.Equal(score, GameStateManager.LeftTotalScore);
				// The distance is compared to zero decimal places, the score and coins exactly,
				// and the life count is kept at 2.
				Assert.Equal(distance, GameStateManager.TotalDistance, 0);
				Assert.Equal(2, scene.Left.life);
			}
		}
	}
}
