/*
 * Tests app launching, history, scene reloads, image prefetch and app icons against a running game
 * host. Most tests start a TestGame, sometimes with a setup action from OnScene that builds scene
 * objects whenever a named scene loads. They then resolve commands, signals and controllers from
 * the host's container and move the game on with Step and StepUntil. RecordLaunches writes the
 * three launch signals into one ordered list that the tests compare. Launch runs LaunchAppCommand
 * and returns only once the target app's scene is active and two more frames have run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalvaVan.SeldeTra.SwordCollectionApp;
using CalvaVan.UI;
using Common.Download;
using Common.Repositories;
using Common.Signals;
using Newtonsoft.Json.Linq;
using HomeOverlay;
using SeldeTra;
using SeldeTra.ContactsApp;
using SeldeTra.ForHireApp;
using SeldeTra.History;
using SeldeTra.LaunchpadApp;
using Stubs.Server;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

public class LaunchTests
{
	/// <summary>Hands each loaded scene's name to the host's part; Engine.Reset drops the handler with the game.</summary>
	static Action<GameHost> OnScene(Action<string> loaded) => h => SceneManager.sceneLoaded += (scene, mode) => loaded(scene.name);
	/// <summary>
	/// The callback runs on every load of that scene, not just the first, so a scene loaded again
	/// builds its objects again; the sword test relies on this to tell a fresh scene from the old
	/// one.
	/// </summary>
	static Action<GameHost> OnScene(string name, Action build) => OnScene(n => { if (n == name) build(); });

	/// <summary>An app scene: its installer (prefabs as blank placeholders) installed, its main view injected and started.</summary>
	static T BuildApp<T>(GameHost host, MonoInstaller installer) where T : Component
	{
		// The view comes from the installer's _mainView field and is moved to the scene root with
		// its local position, rotation and scale kept.
		var view = Get<T>(installer, "_mainView");
		view.transform.SetParent(null, false);
		// The view is activated only after InstallScene, so components that had not run yet start
		// with the scene's bindings in place.
		host.InstallScene(installer, view.gameObject);
		view.gameObject.SetActive(true);
		return view;
	}

	/// <summary>
	/// The reflected field value is cast to T, so asking for the wrong type throws
	/// InvalidCastException rather than returning null.
	/// </summary>
	static T Get<T>(object o, string field) => (T)SceneBuilder.Get(o, field);

	/// <summary>
	/// Each entry is "will X", "did X" or "args " plus the args as text; null args give just "args
	/// ", which is how a launch without args shows up.
	/// </summary>
	static List<string> RecordLaunches(GameHost host)
	{
		var log = new List<string>();
		host.Resolve<QuavaVioWillLaunchSignal>().Event += app => log.Add("will " + app.name);
		host.Resolve<QuavaVioDidLaunchSignal>().Event += app => log.Add("did " + app.name);
		host.Resolve<QuavaVioDidLaunchWithArgsSignal>().Event += args => log.Add("args " + args);
		return log;
	}

	static void Launch(GameHost host, string app, QuavaVioLaunchArgs args = null)
	{
		host.Resolve<LaunchAppCommand>().Execute(host.Apps[app], args);
		// StepUntil returns false if the scene never becomes active, and the assertion then fails
		// the test instead of letting it hang.
		Assert.True(host.StepUntil(() => SceneManager.GetActiveScene().name == app));
		host.Step(2);
	}

	[Fact]
	public void LaunchAppCommand_SwapsTheAppScene_KeepsTheOverlay_SetsItsVisibility_AndFiresTheSignals()
	{
		TopBarView topBar = null;
		// The top bar is rebuilt on each load of the overlay scene, so a later non-null check
		// shows the overlay was not unloaded.
		using (var host = TestGame.Start(OnScene(GameHost.OverlayScene, () => (topBar = SceneBuilder.Build<TopBarView>()).gameObject.SetActive(true))))
		{
			var canvas = Get<CanvasGroup>(topBar, "_canvasGroup");
			var log = RecordLaunches(host);
			var history = host.Resolve<HistoryController>();
			Assert.False(history.HasHistory());

			Launch(host, "ShopApp", new SwordAppLaunchArgs(101));
			// The first launch fires all three signals, in the order will, did, args; the args
			// show as "sword 101".
			Assert.Equal(new[] { "will ShopApp", "did ShopApp", "args sword 101" }, log);
			Assert.True(history.HasHistory());
			Assert.False(SceneManager.GetSceneByName("LaunchApp").isLoaded);
			Assert.True(topBar != null, "the overlay scene was reloaded");
			Assert.Equal(1f, canvas.alpha);

			log.Clear();
			// A second launch of the app that is already open fires only the args signal, here
			// with null args.
			Launch(host, "ShopApp");
			Assert.Equal(new[] { "args " }, log);

			log.Clear();
			Launch(host, "LaunchApp");
			Assert.Equal(new[] { "will LaunchApp", "did LaunchApp", "args " }, log);
			// The launcher app hides the top bar (alpha 0), and only two scenes stay loaded.
			Assert.Equal(0f, canvas.alpha);
			Assert.Equal(2, SceneManager.sceneCount);
		}
	}

	[Fact]
	public void History_KeepsTenBackAndThreeForward_ANewLaunchDropsForward_AndTheStartAppClearsIt()
	{
		using (var host = TestGame.Start())
		{
			var history = host.Resolve<HistoryController>();
			int updates = 0;
			host.Resolve<HistoryUpdatedSignal>().Event += () => updates++;
			var log = RecordLaunches(host);
			Launch(host, "SwordCollectionApp", new SwordAppLaunchArgs(1));
			// Relaunches of the current app are history entries too; each only hands on its args.
			for (uint i = 2; i <= 12; i++) host.Resolve<LaunchAppCommand>().Execute(host.Apps["SwordCollectionApp"], new SwordAppLaunchArgs(i));
			// One launch plus eleven relaunches make twelve history updates.
			Assert.Equal(12, updates);

			log.Clear();
			for (int i = 0; i < 11; i++) history.GoBack();
			for (int i = 0; i < 4; i++) history.GoForward();
			// Back: entries 11 to 2 (the start app and entry 1 fell off); forward: the last three left.
			Assert.Equal(new uint[] { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2, 3, 4, 5 }.Select(i => "args sword " + i), log);
			// Only moves that actually happen count: ten steps back plus three forward add 13
			// updates; the eleventh back and fourth forward add nothing.
			Assert.Equal(12 + 13, updates);

			log.Clear();
			// Going back from entry 5 logs "sword 4"; the new launch of 99 then drops the forward
			// entries, so GoForward has nothing to move to and logs nothing.
			history.GoBack();
			host.Resolve<LaunchAppCommand>().Execute(host.Apps["SwordCollectionApp"], new SwordAppLaunchArgs(99));
			history.GoForward();
			Assert.Equal(new[] { "args sword 4", "args sword 99" }, log);

			host.Resolve<AppController>().LaunchStartQuavaVio();
			Assert.True(host.StepUntil(() => host.Resolve<AppController>().CurrentApp == host.Apps["LaunchApp"]));
			Assert.False(history.HasHistory());
			// After one more back and one more launch (2 updates), launching the start app adds
			// two further updates and leaves the history empty.
			Assert.Equal(12 + 13 + 2 + 2, updates);
		}
	}

	static Page CurrentPage(MonoBehaviour view) => Get<PageGroup>(view, "_pageGroup").CurrentPage;

	[Fact]
	public void ShowSwordDetails_LaunchesTheSwordApp_WhichShowsThatSwordsDetailPage_AgainInANewCopyAfterAnotherApp()
	{
		GameHost host = null;
		SwordCollectionTests.App app = null;
		// Episode rows' rewards belong to the videos app; the rows here go without them.
		using (host = TestGame.Start(h =>
		{
			// The rows are edited in the server stub's content before the game starts, so the game
			// never sees these fields.
			foreach (JObject e in h.Server.Content("episode")) e.Remove("reward_combinations");
			// A new App is made on each load of the sword scene and replaces app, so comparing
			// with an earlier reference shows whether the scene was built again.
			OnScene("SwordCollectionApp", () => app = new SwordCollectionTests.App(host))(h);
		}))
		{
			var log = RecordLaunches(host);
			var viewed = new List<string>();
			host.Resolve<SwordDetailsViewedSignal>().Event += s => viewed.Add(s.Name);
			Action<uint> show = id => host.Resolve<ShowSwordDetailsCommand>().Execute(host.Resolve<SwordRepository>().GetSwordById(id));
			show(101);
			Assert.True(host.StepUntil(() => log.Contains("args sword 101")));
			Assert.Same(Get<Page>(app.Main, "_swordDetailPage"), CurrentPage(app.Main));
			Assert.Equal("Fire Sword", Get<TMP_Text>(app.Detail, "_swordName").text);
			// A relaunch of the current app only hands on the args.
			show(102);
			Assert.Equal("Ice Sword", Get<TMP_Text>(app.Detail, "_swordName").text);

			// After another app, the sword app's scene is built again, with a container of its own.
			var first = app;
			Launch(host, "ShopApp");
			// Compared with == null, the old view counts as null once Unity has destroyed it with
			// the unloaded scene.
			Assert.True(first.Main == null);
			show(101);
			// The wait needs both a new App and a second "args sword 101" entry, because the
			// launch fires its args only after the new scene loads.
			Assert.True(host.StepUntil(() => app != first && log.Count(l => l == "args sword 101") == 2));
			host.Step(2);
			Assert.Same(Get<Page>(app.Main, "_swordDetailPage"), CurrentPage(app.Main));
			Assert.Equal("Fire Sword", Get<TMP_Text>(app.Detail, "_swordName").text);
			// The click goes to the button of the first related-game view; Application.OpenedUrls
			// records the url it opens.
			Get<Component>(app.Detail, "_relatedGamesView").GetComponentInChildren<RelatedGameView>().GetComponent<Button>().OnPointerClick(null);
			Assert.EndsWith("/games/dash", Application.OpenedUrls.Last());
			// Three detail shows, including the relaunch of 102, give three viewed signals in
			// order.
			Assert.Equal(new[] { "Fire Sword", "Ice Sword", "Fire Sword" }, viewed);
		}
	}

	[Fact]
	public void ShowCharacterDetails_WaitsForTheTutorialJob_ThenTheContactsAppShowsThatCharacter_AndShowMapLocationLaunchesTheMap()
	{
		GameHost host = null;
		ContactsMainView view = null;
		using (host = TestGame.Start(OnScene("ContactsApp", () => view = BuildApp<ContactsMainView>(host, SceneBuilder.Build<ContactsAppInstaller>(null, 3)))))
		{
			var log = RecordLaunches(host);
			var character = host.Resolve<CharacterRepository>().GetCharacterById(2);
			host.Resolve<ShowCharacterDetailsCommand>().Execute(character);
			host.Step(5);
			// Before the tutorial job is complete, five frames pass with no launch signal at all.
			Assert.Empty(log);
			host.Resolve<PlayerJobController>().CompleteJob(host.Resolve<PlayerJobRepository>().TutorialJob).Done();
			Assert.True(host.StepUntil(() => host.Resolve<SeldeTra.Tutorial.TutorialController>().HasCompletedTutorialJob));
			host.Resolve<ShowCharacterDetailsCommand>().Execute(character);
			Assert.True(host.StepUntil(() => log.Contains("args character 2")));
			Assert.Same(Get<Page>(view, "_contactDetailPage"), CurrentPage(view));

			host.Resolve<ShowMapLocationCommand>().Execute(host.Resolve<MapLocationRepository>().GetAllLocations().First(l => l.Id == 601));
			// The map location command goes through the same launch path and makes the maps app
			// current.
			Assert.True(host.StepUntil(() => log.Contains("args map location 601")));
			Assert.Equal(host.Apps["MapsApp"], host.Resolve<AppController>().CurrentApp);
		}
	}

	[Fact]
	public void Resume_AfterTheThreshold_ReloadsMainLogsOutAndStartsAgain_AShorterPauseDoesNothing_AndRecoverFromErrorRefreshes()
	{
		var scenes = new List<string>();
		using (var host = TestGame.Start(OnScene(scenes.Add)))
		{
			int loggedOut = 0, started = 0;
			host.Resolve<GalnoRex.Signals.LoggedOutSignal>().Event += () => loggedOut++;
			host.Resolve<AppDidStartSignal>().Event += () => started++;
			// Each suspend clears the recorded scenes, pauses the game for one frame, then resumes
			// it.
			Action suspend = () => { scenes.Clear(); Engine.SetApplicationPaused(true); host.Step(); Engine.SetApplicationPaused(false); };
			suspend();
			host.Step(30);
			// With the default threshold, a one-frame pause followed by 30 frames never reloads
			// the main scene or logs out.
			Assert.DoesNotContain(GameHost.MainScene, scenes);
			Assert.Equal(0, loggedOut);

			// A threshold of 0 means any pause counts as long enough to refresh.
			SceneBuilder.Set(host.AppSettings, "_suspendRefreshThreshold", 0f);
			suspend();
			Assert.True(host.StepUntil(() => started == 1));
			Assert.Contains(GameHost.MainScene, scenes);
			Assert.Equal(1, loggedOut);
			Assert.Equal(host.Apps["LaunchApp"], host.Resolve<AppController>().CurrentApp);

			// The threshold is raised back, so the refresh below comes from RecoverFromError
			// alone.
			SceneBuilder.Set(host.AppSettings, "_suspendRefreshThreshold", 600f);
			scenes.Clear();
			host.Resolve<AppController>().RecoverFromError(new SeldeTra.ErrorApp.ErrorMessage());
			Assert.True(host.StepUntil(() => started == 2));
			Assert.Contains(GameHost.MainScene, scenes);
			Assert.Equal(2, loggedOut);
		}
	}

	[Fact]
	public void ImagePrefetch_AfterLogin_SwordsSkinsThenLandmarks_AndAStartedJobsImagesTaskByTask()
	{
		using (var host = TestGame.Start())
		{
			// The file downloader keeps each fetched url, in fetch order.
			var fetched = Get<IDictionary>(host.Resolve<IFileDownloader>(), "_cache");
			var urls = fetched.Keys.Cast<string>().ToList();
			var swords = host.Resolve<SwordRepository>().GetAllSwords().Select(s => s.ImageUrl).ToList();
			var landmarks = host.Resolve<MapLocationRepository>().GetAllLocations().Select(l => l.LandmarkImage).ToList();
			// Among the fetched urls, every sword image comes before every landmark image, each
			// group in repository order; other urls in between are ignored.
			Assert.Equal(swords.Concat(landmarks), urls.Where(u => swords.Contains(u) || landmarks.Contains(u)));
			// Every skin's top_open_image is among the fetched urls.
			Assert.Subset(urls.ToHashSet(), host.Resolve<RewardCollectionSkinRepository>().GetAllSkins().SelectMany(s => s.Skins).Select(k => k.top_open_image).ToHashSet());

			// Emptying the cache leaves only what the job starts fetch from here on.
			fetched.Clear();
			foreach (var job in new uint[] { 1002, 1003, 1006 })
			{
				int before = fetched.Count;
				host.Resolve<PlayerJobController>().StartJob(host.Resolve<PlayerJobRepository>().GetPlayerJobById(job)).Done();
				// Each job start must fetch at least one new url; otherwise StepUntil fails the
				// test.
				Assert.True(host.StepUntil(() => fetched.Count > before));
			}
			// Per task: the speakers, the icon, then the task's content (a url fetched before is not fetched again).
			Assert.Equal(new[] { "char2", "task_read_character_bio", "align_good", "char2_full", "char1", "task_visit_map_location", "landmark601", "loc601", "street601",
				"task_watch_vlog", "vlog501", "task_watch_cyoa", "ep401", "landmark603", "loc603", "street603", "task_find_map_location_item", "item701" }
				.Select(n => host.Server.BaseUrl + "images/" + n + ".png"), fetched.Keys.Cast<string>());
		}
	}

	[Fact]
	public void AppIcons_ShowLabelTaskAndTutorialLock_TweenIn_LaunchOnTap_AndPopUnlock()
	{
		// The tutorial job is on its first step, a view_sword task.
		using (var host = TestGame.Start(h => h.Server.Player.ActiveJobs.Add(new JobState { Id = 1001, Nr = 0 })))
		{
			var sfx = Get<AudioSource>(host.Resolve<SoundManager>(), "_sfxSource");
			// Each sound group gets one clip named after the app and the field, so the sfx
			// source's clip name shows which icon played which sound.
			Func<string, int, AppIconView> icon = (app, step) =>
			{
				var view = SceneBuilder.Build<AppIconView>();
				SceneBuilder.Set(view, "_appSettings", host.Apps[app]);
				SceneBuilder.Set(view, "_activeAtTutorialStep", step);
				Get<Button>(view, "_button").gameObject.AddComponent<Image>();
				foreach (var sound in new[] { "_unlockStartSound", "_unlockPopSound" })
					SceneBuilder.Set(Get<SoundGroup>(view, sound), "_clips", new[] { AudioClip.Create(app + sound, 1, 1, 1, true) });
				host.Container.InjectGameObject(view.gameObject);
				view.gameObject.SetActive(true);
				return view;
			};
			// The tutorial job is on step 0: the icon for step 0 gets the "Unlock" trigger and the
			// task indicator, step 1 stays "Locked", and -1 is "Unlocked" from the start.
			AppIconView swords = icon("SwordCollectionApp", 0), shop = icon("ShopApp", 1), contacts = icon("ContactsApp", -1);
			host.Step();
			Assert.Equal("Swords", Get<TMP_Text>(swords, "_labelText").text);
			Assert.True(Get<GameObject>(swords, "_taskIndicator").activeSelf);
			Assert.False(Get<GameObject>(shop, "_taskIndicator").activeSelf);
			Func<AppIconView, int> trigger = view => Get<Animator>(view, "_animator").triggers.Single();
			Assert.Equal(Animator.StringToHash("Unlock"), trigger(swords));
			Assert.Equal(Animator.StringToHash("Locked"), trigger(shop));
			Assert.Equal(Animator.StringToHash("Unlocked"), trigger(contacts));
			Assert.Equal("SwordCollectionApp_unlockStartSound", sfx.clip.name);
			// The unlocking icon starts behind its resting place (z below 0) and tweens to zero
			// within 40 frames.
			Assert.True(swords.transform.localPosition.z < 0);

			host.Step(40);
			Assert.Equal(Vector3.zero, swords.transform.localPosition);
			Assert.Equal(1f, Get<Button>(swords, "_button").image.color.a);
			shop.PopUnlock();
			Assert.Equal("ShopApp_unlockPopSound", sfx.clip.name);

			swords.Launch();
			Assert.True(host.StepUntil(() => host.Resolve<AppController>().CurrentApp == host.Apps["SwordCollectionApp"]));
		}
	}
}
