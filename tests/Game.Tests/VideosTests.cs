/*
 * Tests for the VideosApp scene. Each test starts a test game, installs the VideosApp installer
 * into its own container and builds views that are injected from that container. It then steps the
 * host and checks texts, downloaded thumbnails, signals and button states. Start must run before
 * Show or any `_app` use, because it is what sets `_app`. Images load over several steps, so Image
 * keeps stepping until a texture appears and then compares only its file name.
 */
using System;
using System.Linq;
using System.Reflection;
using CalvaVan.UI;
using Common.Content;
using Common.Repositories;
using Common.Signals;
using EnhancedUI.EnhancedScroller;
using GalnoRex.Content;
using SeldeTra;
using SeldeTra.DailyRewardApp;
using SeldeTra.RewardsApp.RewardViews;
using SeldeTra.VideoPlayerApp;
using SeldeTra.VideosApp;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

public class VideosTests
{
	// The VideosApp scene's container, with its installer; its views are injected from it.
	DiContainer _app;

	// The VideosApp scene's installer with its prefabs; the episode reward has three sword slots.
	GameHost Start()
	{
		var host = TestGame.Start();
		var prefabs = new GameObject("Prefabs");
		// The installer object stays inactive, so Unity holds back Awake and OnEnable on the
		// prefab components while SceneBuilder fills them.
		prefabs.SetActive(false);
		var installer = prefabs.AddComponent<VideosInstaller>();
		SceneBuilder.Fill(installer, 1);
		var reward = (EpisodeReward)Get(installer, "_episodeReward");
		// Each slot is built under the reward's transform. An episode with two swords then shows
		// two active slots and hides the third, as the second test checks.
		SceneBuilder.Set(reward, "_swordImages", Enumerable.Range(0, 3).Select(i => SceneBuilder.Build<RawImage>(reward.transform)).ToArray());
		// Sets `_app`, which Show and the factory resolutions in the tests read.
		_app = host.InstallScene(installer);
		return host;
	}

	/// <summary>
	/// The view is injected before it is activated, so its OnEnable already sees its dependencies.
	/// The two steps give it time to populate before the caller inspects it.
	/// </summary>
	T Show<T>(GameHost host, int depth = 1) where T : Component
	{
		var view = SceneBuilder.Build<T>(null, depth);
		_app.InjectGameObject(view.gameObject);
		view.gameObject.SetActive(true);
		host.Step(2);
		return view;
	}

	static object Get(object o, string field) => SceneBuilder.Get(o, field);
	static string Text(object view, string field) => ((TMP_Text)Get(view, field)).text;

	static string Image(GameHost host, RawImage image)
	{
		// Fails the test with the image's name if the texture never arrives or the image stays
		// disabled.
		Assert.True(host.StepUntil(() => image.texture != null && image.enabled), image.name + " was not downloaded");
		// Keeps the part after the last slash, so a name ending in "/uploads/vlog501.png" gives
		// "vlog501.png". A name without a slash gives -1 + 1 = 0 and is kept whole.
		return image.texture.name.Substring(image.texture.name.LastIndexOf('/') + 1);
	}

	[Fact]
	public void Vlogs_ListOnlyTheUnlockedVlog_WithTitleAndThumbnail_AndPlayStartsItThroughVideoController()
	{
		using (var host = Start())
		{
			VlogVideo viewed = null;
			host.Resolve<VlogVideoViewedSignal>().Event += v => viewed = v;
			var list = Show<VlogsListView>(host);
			// Single throws unless exactly one cell is active, which is how the test proves that
			// only one vlog is listed.
			var cell = ((EnhancedScroller)Get(list, "_enhancedScroller")).ActiveCellViews.Cast<VlogListItemView>().Single();
			Assert.Equal("Vambre's Vlog", Text(cell, "_titleText"));
			var thumbnail = (RawImage)Get(cell, "_thumbnailImage");
			Assert.Equal("vlog501.png", Image(host, thumbnail));

			cell.PlayVlog();
			Assert.Equal(501u, viewed.Id);
			// The full-screen playback call is read back from the debug log, and its URL must
			// match the one the signal carried.
			Assert.Equal("Handheld.PlayFullScreenMovie " + viewed.Url, Debug.History.Last(l => l.StartsWith("Handheld.")));
			Assert.EndsWith("/uploads/video/vlog501.mp4", viewed.Url);
			Assert.False(host.Resolve<SoundManager>().VideoIsPlaying);
			// The trophy is granted through the server, so the host steps until the player's
			// trophies include 911.
			Assert.True(host.StepUntil(() => host.Server.Player.Trophies.Contains(911)), "the watch-a-vlog trophy");

			// A hidden cell frees its thumbnail and downloads it again when shown.
			cell.gameObject.SetActive(false);
			Assert.Null(thumbnail.texture);
			cell.gameObject.SetActive(true);
			Assert.Equal("vlog501.png", Image(host, thumbnail));
		}
	}

	[Fact]
	public void VideosApp_PagesFireTheirViewedSignals_AndEpisodeItemsShowTheirRewards()
	{
		using (var host = Start())
		{
			int episodesViewed = 0, vlogsViewed = 0;
			host.Resolve<EpisodesPageViewedSignal>().Event += () => episodesViewed++;
			host.Resolve<VlogsPageViewedSignal>().Event += () => vlogsViewed++;
			var main = SceneBuilder.Build<VideosMainView>();
			var group = (PageGroup)Get(main, "_pageGroup");
			var episodes = (Page)Get(main, "_episodesPage");
			var vlogs = (Page)Get(main, "_vlogsPage");
			episodes.transform.SetParent(group.transform, false);
			vlogs.transform.SetParent(group.transform, false);
			_app.InjectGameObject(main.gameObject);
			main.gameObject.SetActive(true);

			main.ShowEpisodeList();
			// A tuple compares all four values in one assertion: the current page, whether the
			// other page is hidden, and both signal counts.
			Assert.Equal((episodes, false, 1, 0), (group.CurrentPage, vlogs.gameObject.activeSelf, episodesViewed, vlogsViewed));
			main.ShowVlogList();
			Assert.Equal((vlogs, false, 1, 1), (group.CurrentPage, episodes.gameObject.activeSelf, episodesViewed, vlogsViewed));

			var videos = host.Resolve<VideoRepository>();
			var item = _app.Resolve<EpisodeListItemView.Factory>().Create(videos.GetAllEpisodes().First(e => e.Id == 401));
			Assert.Equal(("S1 E1", "The Beginning"), (Text(item, "_numberText"), Text(item, "_titleText")));
			Assert.Equal("ep401.png", Image(host, (RawImage)Get(item, "_thumbnailImage")));
			var rewards = ((RectTransform)Get(item, "_rewardPanel")).GetComponentsInChildren<EpisodeReward>();
			Assert.Equal(2, rewards.Length);
			var slots = (RawImage[])Get(rewards[1], "_swordImages");
			// This reward has two swords, so only the first two of the three slots are active.
			Assert.Equal(new[] { true, true, false }, slots.Select(s => s.gameObject.activeSelf));
			Assert.Equal(new[] { "sword101.png", "sword103.png" }, slots.Take(2).Select(s => Image(host, s)));
			var payout = ((RectTransform)Get(rewards[0], "_rewardPanel"));
			// The payout panel lists an amount label per entry, and its second child holds the
			// image of sword 104.
			Assert.Equal(new[] { "x50", "x1" }, payout.GetComponentsInChildren<TMP_Text>().Select(t => t.text));
			Assert.Equal("sword104.png", Image(host, payout.GetChild(1).GetComponentInChildren<RawImage>()));

			// A reward collection pays out as a chest view.
			item = _app.Resolve<EpisodeListItemView.Factory>().Create(videos.GetAllEpisodes().First(e => e.Id == 402));
			var chest = ((RectTransform)Get(item, "_rewardPanel")).GetComponentInChildren<EpisodeReward>();
			Assert.NotNull(((RectTransform)Get(chest, "_rewardPanel")).GetComponentInChildren<ChestRewardView>());
		}
	}

	[Fact]
	public void VideoControls_PauseAndResume_ThePlayButtonShowsOnlyWhilePausedAndPlayable()
	{
		using (var host = Start())
		{
			var controls = Show<VideoControlsView>(host);
			var player = (VideoPlayer)Get(controls, "_videoPlayer");
			var pause = (Button)Get(controls, "_pauseButton");
			var play = (Button)Get(controls, "_playButton");
			// Pairs whether the player is paused with whether the play button is visible.
			Func<(bool, bool)> state = () => (player.IsPaused(), play.gameObject.activeSelf);

			// Pausing with nothing playing sets paused but keeps the play button hidden.
			pause.onClick.Invoke();
			Assert.Equal((true, false), state());
			player.Play("movie.mp4");
			Assert.Equal((false, false), state());
			pause.onClick.Invoke();
			Assert.Equal((true, true), state());
			play.onClick.Invoke();
			Assert.Equal((false, false), state());
			// A second pause press resumes, so the two presses cancel out and leave the player
			// unpaused.
			pause.onClick.Invoke();
			pause.onClick.Invoke();
			Assert.Equal((false, false), state());
		}
	}

	[Fact]
	public void SwordChoice_ShowsBothSwords_AndChoosingOneDisablesItsButtonAndMakesTheChoiceOnce()
	{
		using (var host = Start())
		{
			var view = Show<SwordChoiceView>(host, 2);
			var options = new[] { "_optionA", "_optionB" }.Select(f => (SwordChoiceOption)Get(view, f)).ToArray();
			// Both options get the same target position, which they must reach within the 60 steps
			// below.
			foreach (var option in options) SceneBuilder.Set(option, "_targetLocation", new Vector2(0, 120));
			var choice = new VideoSequenceChoice(new VideoSequenceArgs { SwordId = 101 }, new VideoSequenceArgs { SwordId = 102 });
			VideoSequenceArgs chosen = null;
			// `chosen` is set only when the choice resolves through its Then callback.
			choice.Start().Then(args => chosen = args);

			view.SetChoice(choice);
			Assert.Equal(new[] { "Fire Sword", "Ice Sword" }, options.Select(o => Text(o, "_buttonText")));
			Assert.Equal(new[] { "sword101.png", "sword102.png" }, options.Select(o => Image(host, (RawImage)Get(o, "_swordImage"))));
			host.Step(60);
			Assert.All(options, o => Assert.Equal(new Vector2(0, 120), o.GetComponent<RectTransform>().anchoredPosition));

			var buttons = options.Select(o => (Button)Get(o, "_button")).ToArray();
			// Choosing option B disables its own button while option A stays interactable.
			buttons[1].onClick.Invoke();
			Assert.Equal((true, false), (buttons[0].interactable, buttons[1].interactable));
			Assert.Same(choice.OptionB, chosen);
			buttons[0].onClick.Invoke(); // the other card after the choice: nothing changes
			Assert.Same(choice.OptionB, chosen);
		}
	}
}
