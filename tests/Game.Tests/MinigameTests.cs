/*
 * Tests the broccoli-tree swipe minigame. Game builds the controller with the ShopScene helpers,
 * gives it two tiers, wires its parts back to it, sets sound groups and the trunk band, injects it
 * and runs one frame. TouchSwipe feeds a touch that begins and then moves, across two engine
 * steps, and Played counts a sound's plays through its group's play index. The tests move time on
 * with host.Step in frames and Engine.Step in seconds.
 */
using System.Collections.Generic;
using System.Linq;
using SeldeTra.BigBroccoliBashApp;
using TMPro;
using UnityEngine;
using Xunit;
using static ShopScene;

public class MinigameTests
{
	static BroccoTreeItem PowerUp(string name, float time, int score)
	{
		var holder = new GameObject("prefabs");
		// The inactive holder keeps the item template from running as a live item.
		holder.SetActive(false);
		var item = new GameObject(name).AddComponent<BroccoTreeItem>();
		item.transform.SetParent(holder.transform, false);
		Set(item, "_bonusTime", time);
		Set(item, "_bonusScore", score);
		return item;
	}

	static BroccoTreeTier Tier(int level, int duration, BroccoTreeItem powerUp)
	{
		var tier = new BroccoTreeTier();
		Set(tier, "_level", level);
		Set(tier, "_duration", duration);
		Set(tier, "_powerUps", new List<BroccoTreeItem> { powerUp });
		return tier;
	}

	/// <summary>
	/// The game scene: a trunk band from y 0 to 10 between x -1.5 and 1.5, power-ups at y 5, two
	/// tiers (level 1: 30 s, level 3: 20 s with its own power-up), linear sound groups.
	/// </summary>
	static BroccoTreeMinigameController Game(GameHost host, int level)
	{
		var game = Build<BroccoTreeMinigameController>(null, 0);
		var tiers = SceneBuilder.Asset<BroccoTreeTiers>("tiers", ("_tiers", new List<BroccoTreeTier> { Tier(1, 30, PowerUp("Clock", 2, 10)), Tier(3, 20, PowerUp("Star", 1, 5)) }));
		Set(game, "_tiers", tiers);
		Set(game, "_level", level);
		foreach (var part in new[] { "_swipe", "_trunk", "_objectManager", "_score", "_combo", "_gameOver", "_slowMo", "_sounds" })
		{
			var c = SceneBuilder.Get(game, part);
			// Only these four parts get a _controller field set; all eight are filled with
			// SceneBuilder.Fill.
			if (part == "_swipe" || part == "_trunk" || part == "_objectManager" || part == "_score") Set(c, "_controller", game);
			SceneBuilder.Fill(c, 1);
		}
		// Three sound groups, each with two clips and linear play, indexed by casting a
		// BroccoTreeSounds.SFX value.
		Set(game.Sounds, "_sounds", Enumerable.Range(0, 3).Select(_ => SceneBuilder.Asset<SoundGroup>("sfx",
			("_clips", new[] { AudioClip.Create("a", 1, 1, 1, false), AudioClip.Create("b", 1, 1, 1, false) }), ("_playStyle", PlayStyle.Linear))).ToArray());
		// Min and max Y both at 5 put every power-up on the y 5 line the test swipes cross.
		Set(game.ObjectManager, "_minY", 5f);
		Set(game.ObjectManager, "_maxY", 5f);
		var swipe = F<BroccoTreeSwipe>(game, "_swipe");
		Set(swipe, "_trunkTopLeft", new Vector2(-1.5f, 10));
		Set(swipe, "_trunkBotRight", new Vector2(1.5f, 0));
		Set(swipe, "_maxAngle", 80f);
		host.Container.InjectGameObject(game.gameObject);
		game.gameObject.SetActive(true);
		host.Step();
		return game;
	}

	static void TouchSwipe(Vector2 from, Vector2 to, float seconds = 1f / 60f)
	{
		Input.SetTouches(new Touch { position = from, phase = TouchPhase.Began });
		Engine.Step();
		Input.SetTouches(new Touch { position = to, phase = TouchPhase.Moved });
		Engine.Step(seconds);
		// Clearing the touches afterwards means the next swipe begins with a fresh Began.
		Input.SetTouches();
	}

	/// <summary>
	/// The group's _playIndex is read as the play count; the tests compare it with 1 after one
	/// play.
	/// </summary>
	static int Played(BroccoTreeMinigameController game, BroccoTreeSounds.SFX sfx) => F<int>(F<SoundGroup[]>(game.Sounds, "_sounds")[(int)sfx], "_playIndex");
	static string Text(object o, string field) => F<TMP_Text>(o, field).text;

	[Fact]
	public void Round_UsesTheTierOfTheLevel_WaitsForTheHint_EndsInGameOver_AndRestarts()
	{
		using (var host = TestGame.Start())
		{
			// Level 4 gets the level-3 tier: the time reads 20 and both items are Star clones.
			var game = Game(host, 4);
			var hint = F<GameObject>(F<BroccoTreeSwipe>(game, "_swipe"), "_swipeTutorial");
			Assert.Equal("20", Text(game, "_timeText"));
			Assert.Equal(new[] { "Star(Clone)", "Star(Clone)" }, game.ObjectManager.GetComponentsInChildren<BroccoTreeItem>().Select(i => i.name));
			Assert.True(hint.activeSelf && game.HasTutorial && game.IsPlayable);
			Assert.Equal(1000f, game.Trunk.TreeHeight);
			var lowerTrunk = game.Trunk.GetComponentsInChildren<MeshFilter>(true).First(m => m.name == "LowerTrunk").mesh;
			var uncut = lowerTrunk.vertices;
			host.Step(120);
			// While the hint shows, 120 frames pass and the timer does not move.
			Assert.Equal("20", Text(game, "_timeText"));

			Application.isEditor = true;
			Input.SetKey(KeyCode.Space, true);
			host.Step(30);
			Input.SetKey(KeyCode.Space, false);
			Assert.False(hint.activeSelf || game.HasTutorial);
			// In the editor, holding Space for 30 frames closes the hint and cuts once (height
			// 1000 to 999).
			Assert.Equal(999f, game.Trunk.TreeHeight);

			// Thirty seconds on, slow motion is on at a time scale of 0.25, and the swipe below
			// cuts nothing.
			Engine.Step(30f);
			Assert.True(game.SlowMo.enabled);
			Assert.Equal(0.25f, Time.timeScale);
			TouchSwipe(new Vector2(-3, 5), new Vector2(3, 5));
			Assert.Equal(999f, game.Trunk.TreeHeight);
			host.Step(100);
			Assert.True(game.GameOver.IsGameOver && !game.IsPlayable && !game.SlowMo.enabled);
			Assert.True(F<GameObject>(game.GameOver, "_panel").activeSelf);
			Assert.Equal(game.Score.Value.ToString(), Text(game.GameOver, "_scoreText"));
			Assert.Equal(0, game.Combo.Count);
			Assert.Equal(1, Played(game, BroccoTreeSounds.SFX.GameOver));
			// After game over a swipe no longer cuts.
			TouchSwipe(new Vector2(-3, 5), new Vector2(3, 5));
			Assert.Equal(999f, game.Trunk.TreeHeight);

			game.StartRound();
			Assert.False(game.GameOver.IsGameOver || F<GameObject>(game.GameOver, "_panel").activeSelf);
			Assert.True(hint.activeSelf && game.IsPlayable);
			Assert.Equal(0, game.Score.Value);
			Assert.Equal(1000f, game.Trunk.TreeHeight);
			// StartRound restores the uncut trunk mesh, the score, the hint and the tier's time.
			Assert.Equal(uncut, lowerTrunk.vertices);
			Assert.Equal("20", Text(game, "_timeText"));
		}
	}

	[Fact]
	public void Cut_ATouchSwipeAcrossTheTrunk_CutsThePowerUps_SplitsAndShrinksTheTrunk_AndScores()
	{
		using (var host = TestGame.Start())
		{
			var game = Game(host, 1);
			// One left-to-right swipe across the band at y 5 plays the swipe and item-cut sounds
			// once each.
			TouchSwipe(new Vector2(-3, 5), new Vector2(3, 5));
			Assert.Equal(1, Played(game, BroccoTreeSounds.SFX.SwordSwipe));
			Assert.Equal(1, Played(game, BroccoTreeSounds.SFX.ItemCut));
			Assert.Contains(Animator.StringToHash("Attack"), game.ProhyasAnimator.triggers);
			Assert.InRange(game.ProhyasAnimator.GetInteger("AttackAnim"), 0, 2);
			TouchSwipe(new Vector2(3, 5), new Vector2(-3, 5));
			host.Step(30);
			Assert.Empty(game.VambreAnimator.triggers);
			Assert.Equal(999f, game.Trunk.TreeHeight);
			Assert.Equal(new Vector3(-1.455f, 4.5f, 0), game.Trunk.GetComponentsInChildren<MeshFilter>(true).First(m => m.name == "LowerTrunk").mesh.vertices[0]);
			// Two Clocks of 10 points each plus 1 give 21; their 2-second bonuses raise the time
			// from 30 to 34.
			Assert.Equal(2 * 10 + 1, game.Score.Value);
			Assert.Equal("34", Text(game, "_timeText"));
			Assert.Equal(2, game.ObjectManager.GetComponentsInChildren<BroccoTreeItem>().Length);

			TouchSwipe(new Vector2(3, 5), new Vector2(-3, 5));
			host.Step(30);
			Assert.Contains(Animator.StringToHash("Attack"), game.VambreAnimator.triggers);
			// The third swipe triggers Vambre's attack and cuts the trunk again, down to 998.
			Assert.Equal(998f, game.Trunk.TreeHeight);
		}
	}

	[Fact]
	public void Cut_ShortSlowSteepOrOutOfBandSwipesCutNothing_AFastMouseSwipeCuts()
	{
		using (var host = TestGame.Start())
		{
			var game = Game(host, 1);
			// Too short (0.8 wide); then full width but over 1 second, too slow; then too steep
			// (rise 8 over run 1, about 83°, above the 80° limit); then starting at y 12, above
			// the band's top at 10.
			TouchSwipe(new Vector2(-0.4f, 5), new Vector2(0.4f, 5));
			TouchSwipe(new Vector2(-3, 5), new Vector2(3, 5), 1f);
			TouchSwipe(new Vector2(-0.5f, 1), new Vector2(0.5f, 9));
			TouchSwipe(new Vector2(-3, 12), new Vector2(3, 9));
			host.Step(30);
			Assert.Equal(1000f, game.Trunk.TreeHeight);
			Assert.True(game.HasTutorial);

			// The mouse moves from x -40 to 40 in one frame with the button held, which cuts like
			// a fast touch swipe.
			Input.mousePosition = new Vector3(-40, 5);
			Input.SetMouseButton(0, true);
			host.Step();
			Input.mousePosition = new Vector3(40, 5);
			host.Step(30);
			Input.SetMouseButton(0, false);
			Assert.Equal(999f, game.Trunk.TreeHeight);
		}
	}
}
