using System;
using System.Linq;
using CalvaVan.SeldeTra.SwordCollectionApp;
using CalvaVan.SeldeTra.TopBar;
using Common.Content;
using Common.Repositories;
using Common.Signals;
using Common.User;
using GalnoRex;
using HomeOverlay;
using SeldeTra;
using SeldeTra.Tutorial;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

public class TutorialTests
{
	MessageDisplay _display;

	/// <summary>Starts the game with the character message scene's objects built whenever it loads.</summary>
	GameHost Start(Action<GameHost> before = null)
	{
		return TestGame.Start(h =>
		{
			SceneManager.sceneLoaded += (scene, mode) =>
			{
				if (scene.name != GameHost.CharacterMessageScene) return;
				var view = SceneBuilder.Build<CharacterMessageMainView>();
				_display = (MessageDisplay)SceneBuilder.Get(view, "_messageDisplay");
				var installer = view.gameObject.AddComponent<CharacterMessageOverlayInstaller>();
				SceneBuilder.Set(installer, "_mainView", view);
				SceneBuilder.Set(installer, "_messageDisplay", _display);
				h.InstallScene(installer, view.gameObject);
				view.gameObject.SetActive(true);
			};
			if (before != null) before(h);
		});
	}

	bool Showing() { return _display && (bool)SceneBuilder.Get(_display, "_showing"); }

	/// <summary>The dialogue on screen, tapped away once the display takes taps (0.3 s after it opened).</summary>
	string Dismiss(GameHost host)
	{
		Assert.True(host.StepUntil(Showing), "no dialogue shows");
		var text = ((TMP_Text)SceneBuilder.Get(_display, "_textfield")).text;
		SceneBuilder.Set(_display, "_displayTime", DateTime.MinValue);
		_display.OnTap();
		Assert.True(host.StepUntil(() => !SceneManager.GetSceneByName(GameHost.CharacterMessageScene).isLoaded));
		return text;
	}

	static string Text(GameHost host, string tag)
	{
		return host.Resolve<TutorialDialogueRepository>().GetDialogueForTag(tag).Single().Text;
	}

	static Action Fire<T>(GameHost h) where T : Signal.TriggerBase { return () => h.Resolve<T>().Fire(); }
	static Action Fire<T, P>(GameHost h, P p) where T : Signal<P>.TriggerBase { return () => h.Resolve<T>().Fire(p); }
	static Action Launch(GameHost h, string app) { return Fire<QuavaVioDidLaunchSignal.Trigger, SeldeTraettings>(h, h.Apps[app]); }

	static void SignIn(GameHost host)
	{
		bool done = false;
		host.Resolve<LoginController>().SignIn(TestGame.UserName, TestGame.Password).Done(() => done = true);
		Assert.True(host.StepUntil(() => done));
	}

	[Fact]
	public void Sequences_WaitForTheirEvents_AndShowTheirDialogues_TheIntroFirstThenTheRest()
	{
		bool homeHint = false;
		using (var host = Start(h =>
		{
			h.Server.Player.Credits = 5000;
			h.Resolve<ShowHomeButtonIndicatorSignal>().Event += on => homeHint = on;
		}))
		{
			var sword = host.Resolve<SwordRepository>().GetSwordById(101);
			var castle = host.Resolve<MapLocationRepository>().GetAllLocations().First();
			Action buySwords = () =>
			{
				int bought = 0;
				foreach (uint id in new uint[] { 104, 105, 106 }) host.Resolve<BackendService>().BuySword(id, 1).Done(_ => bought++);
				Assert.True(host.StepUntil(() => bought == 3));
			};
			var steps = new (Action act, string tag)[]
			{
				(() => { }, "homescreen_1"),
				(Fire<SetDisplayNameViewedSignal.Trigger>(host), null), // the ambient stage runs alongside
				(Fire<InventoryViewedSignal.Trigger>(host), "top_bar_returned_1"),
				(Fire<InventoryViewedSignal.Trigger>(host), "top_bar_returned_2"),
				(Launch(host, "EpisodeListenerApp"), null), // the free stage waits for the intro
				(Launch(host, "ForHireApp"), "jobs_myjobs_1"),
				(Fire<PlayerJobStartedSignal.Trigger, uint>(host, 1001), "home_button"),
				(Launch(host, "LaunchApp"), "tutorial_1"),
				(Launch(host, "SwordCollectionApp"), "tutorial_2"),
				(Fire<SwordDetailsViewedSignal.Trigger, Sword>(host, sword), "tutorial_3"),
				(Launch(host, "LaunchApp"), "tutorial_4"),
				(Launch(host, "ForHireApp"), "tutorial_5"),
				(Fire<RewardViewedSignal.Trigger, uint>(host, 1001), "tutorial_6"),
				(() => Assert.True(host.StepUntil(() => Debug.History.Contains("Handheld.PlayFullScreenMovie " + host.Server.BaseUrl + "uploads/video/end.mp4"))), null),
				(Launch(host, "LaunchApp"), "homescreen_returned_1"),
				(Launch(host, "EpisodeListenerApp"), "collect_1"),
				(Launch(host, "EpisodeListenerApp"), "collect_3"),
				(Launch(host, "VideosApp"), "videos_cyoa_1"),
				(Launch(host, "VideosApp"), "videos_cyoa_2"),
				(Fire<VlogsPageViewedSignal.Trigger>(host), "videos_vlogs_1"),
				(Launch(host, "SwordCollectionApp"), "magiswords_1"),
				(Fire<MySwordsPageViewedSignal.Trigger>(host), "magiswords_yourswords"),
				(Fire<SwordDetailsViewedSignal.Trigger, Sword>(host, sword), "magiswords_sword"),
				(Fire<SwordFusedSignal.Trigger, Sword>(host, sword), "magiswords_levelup"),
				(Launch(host, "MapsApp"), "maps_1"),
				(Fire<MapLocationViewedSignal.Trigger, uint>(host, castle.Id), "maps_location"),
				(Fire<MapLocationExploredSignal.Trigger, MapLocation>(host, castle), "maps_explore"),
				(Fire<MapLocationDetailsViewedSignal.Trigger, MapLocation>(host, castle), "maps_info"),
				(Launch(host, "DailyRewardApp"), "daily_reward _1"),
				(Launch(host, "DailyRewardApp"), "daily_reward _2"),
				(Launch(host, "TrophiesApp"), "trophies_1"),
				(Launch(host, "ShopApp"), "shop_1"),
				(Launch(host, "ShopApp"), "shop_2"),
				(Launch(host, "ContactsApp"), "contacts_1"),
				(Fire<CharacterDetailsViewedSignal.Trigger, Character>(host, host.Resolve<CharacterRepository>().GetCharacterById(2)), "contacts_character"),
				(Launch(host, "ForHireApp"), "jobs_returned_1"), // 3 swords
				(Launch(host, "ForHireApp"), null), // still 3: the warriors wait
				(buySwords, null),
				(Launch(host, "ForHireApp"), "jobs_returned_warriors"),
				(Fire<AdventureJobsPageViewedSignal.Trigger>(host), "jobs_warriorjobs_1"),
				(Fire<AdventureJobsSwordSelectPageViewedSignal.Trigger>(host), "jobs_warriorjobs_choose"),
				(Fire<AdventureJobStartedSignal.Trigger, uint>(host, 7), "jobs_warriorjobs_2"),
				(Launch(host, "CommunityChallengeApp"), "challenge_1"),
				(Launch(host, "CommunityChallengeApp"), "challenge_2"),
			};
			Assert.Contains("Handheld.PlayFullScreenMovie " + host.Server.BaseUrl + "uploads/video/start.mp4", Debug.History);
			foreach (var (act, tag) in steps)
			{
				act();
				if (tag != null) Assert.Equal(Text(host, tag), Dismiss(host));
				else host.Step(20);
				Assert.False(Showing(), tag);
				if (tag == "home_button") Assert.True(homeHint);
			}
			var saved = host.Resolve<ProfileManager>().ReadFromProfile<TutorialProgressVO>("tutorialprogress.json").steps;
			Assert.Equal(17, saved.Count);
			Assert.Equal(39, saved.Values.Sum());
			Assert.Equal(8, saved["IntroTutorialSequence"]);
		}
	}

	[Fact]
	public void Logout_RejectsThePendingStep_AndTheNextLoginResumesAtTheFirstUnfinishedStep()
	{
		using (var host = Start())
		{
			// Signed out while the first dialogue shows: tapping it away afterwards finishes no step.
			Assert.True(host.StepUntil(Showing));
			host.Resolve<LoginController>().Logout(false);
			Assert.Contains("Tutorial cancelled", Debug.History);
			Assert.Equal(Text(host, "homescreen_1"), Dismiss(host));
			SignIn(host);
			Launch(host, "LaunchApp")();
			Assert.Equal(Text(host, "homescreen_1"), Dismiss(host));
			Launch(host, "ForHireApp")();
			Assert.Equal(Text(host, "jobs_myjobs_1"), Dismiss(host));
			Assert.Equal(2, host.Resolve<ProfileManager>().ReadFromProfile<TutorialProgressVO>("tutorialprogress.json").steps["IntroTutorialSequence"]);
			host.Resolve<LoginController>().Logout(false);
			Fire<PlayerJobStartedSignal.Trigger, uint>(host, 1001)();
			host.Step(20);
			Assert.False(Showing());
			SignIn(host);
			Launch(host, "ForHireApp")();
			host.Step(20);
			Assert.False(Showing());
			Fire<PlayerJobStartedSignal.Trigger, uint>(host, 1001)();
			Assert.Equal(Text(host, "home_button"), Dismiss(host));
			Assert.Equal(3, host.Resolve<ProfileManager>().ReadFromProfile<TutorialProgressVO>("tutorialprogress.json").steps["IntroTutorialSequence"]);
		}
	}

	[Fact]
	public void ASecondAccount_StartsTheIntroWithoutTheFirstOnesTrophyRecords_AndTheFirstResumes()
	{
		using (var host = Start())
		{
			var login = host.Resolve<LoginController>();
			Func<float> meetTwo = () => host.Resolve<TrophyRepository>().GetAllTrophies().Single(t => t.Id == 905).Progress;
			Assert.Equal(Text(host, "homescreen_1"), Dismiss(host));
			Fire<CharacterDetailsViewedSignal.Trigger, Character>(host, host.Resolve<CharacterRepository>().GetCharacterById(2))();
			Assert.Equal(.5f, meetTwo());
			login.Logout(true);
			bool done = false;
			login.Register("player2@example.com", "player2", "secret2").Done(() => done = true);
			Assert.True(host.StepUntil(() => done));
			Launch(host, "LaunchApp")();
			Assert.Equal(Text(host, "homescreen_1"), Dismiss(host));
			Assert.Equal(0, meetTwo());
			login.Logout(true);
			SignIn(host);
			Launch(host, "ForHireApp")();
			Assert.Equal(Text(host, "jobs_myjobs_1"), Dismiss(host));
		}
	}

	[Fact]
	public void TheTutorialJob_FollowsContentUpdates_AndOnceDoneTheIntroIsSkipped()
	{
		using (var host = Start())
		{
			var tutorial = host.Resolve<TutorialController>();
			var backend = host.Resolve<BackendService>();
			Assert.Equal(Text(host, "homescreen_1"), Dismiss(host));
			Assert.Equal(-1, tutorial.CurrentJobStep);
			backend.JobStart(1001).Done();
			Assert.True(host.StepUntil(() => tutorial.CurrentJobStep == 0));
			backend.JobCompleteTask(1001, 1).Done();
			Assert.True(host.StepUntil(() => tutorial.CurrentJobStep == 1));
			Assert.False(tutorial.HasCompletedTutorialJob);
			backend.JobComplete(1001).Done();
			Assert.True(host.StepUntil(() => tutorial.HasCompletedTutorialJob));
			Assert.Equal(-1, tutorial.CurrentJobStep);

			host.Resolve<LoginController>().Logout(false);
			SignIn(host);
			Launch(host, "LaunchApp")();
			Assert.Equal(Text(host, "homescreen_returned_1"), Dismiss(host));
		}
	}
}
