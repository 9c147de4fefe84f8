/*
 * Tests the job board app and the job flow around it. The helpers read private fields through
 * SceneBuilder, and Start and Answered step the host until a promise is done. Board launches
 * ForHireApp and builds its scene on load, and stores the scene's container in _app. Show and Item
 * then inject from that container. The tests change the server's content or player where needed,
 * and check list order, validation, the item and stop flows, task progress, the progress panel,
 * top-bar messages, board tabs and overlays, and sword selection.
 */
using System;
using System.Linq;
using CalvaVan.SeldeTra.SwordCollectionApp;
using Common.Content;
using Common.Repositories;
using GalnoRex.Content;
using HomeOverlay;
using SeldeTra;
using SeldeTra.ForHireApp;
using SeldeTra.History;
using SeldeTra.ShopApp;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

/// <summary>The job board (ForHire app).</summary>
public class ForHireTests
{
	static T F<T>(object view, string field) => (T)SceneBuilder.Get(view, field);
	static string Text(object view, string field) => F<TMP_Text>(view, field).text;
	/// <summary>
	/// Accepts a field that holds either a GameObject or a Component, and reads its GameObject's
	/// activeSelf.
	/// </summary>
	static bool On(object view, string field) { var c = SceneBuilder.Get(view, field); return (c as GameObject ?? ((Component)c).gameObject).activeSelf; }
	static PlayerJob Job(GameHost host, uint id) => host.Resolve<PlayerJobRepository>().GetPlayerJobById(id);
	/// <summary>
	/// Starts the job through PlayerJobController and steps until its promise is done, failing if
	/// it never is.
	/// </summary>
	static void Start(GameHost host, uint id) => Answered(host, host.Resolve<PlayerJobController>().StartJob(Job(host, id)));
	static void Answered(GameHost host, RSG.IPromise p) { bool done = false; p.Done(() => done = true); Assert.True(host.StepUntil(() => done)); }
	/// <summary>
	/// Fires the viewed signal with the repository's character, as a detail page would.
	/// </summary>
	static void ViewCharacter(GameHost host, uint id) => host.Resolve<CharacterDetailsViewedSignal.Trigger>().Fire(host.Resolve<CharacterRepository>().GetCharacterById(id));

	// The ForHireApp scene's container once the board is built; views of that scene are injected from it.
	DiContainer _app;

	/// <summary>
	/// Injects the view before activating it, so its injected members are set when Unity runs its
	/// enable callbacks. One step then runs its first frame.
	/// </summary>
	T Show<T>(GameHost host, T view) where T : Component
	{
		(_app ?? host.Container).InjectGameObject(view.gameObject);
		view.gameObject.SetActive(true);
		host.Step();
		return view;
	}

	// The ForHireApp scene as the host builds it when the app launches: the installer with its prefabs
	// and the board, its pages under their groups.
	ForHireMainView Board(GameHost host)
	{
		ForHireMainView board = null;
		Action<Scene, LoadSceneMode> build = null;
		// Subscribes once and removes itself on the first ForHireApp load, so each Board call
		// builds one scene.
		build = (scene, mode) =>
		{
			if (scene.name != "ForHireApp") return;
			SceneManager.sceneLoaded -= build;
			var prefabs = new GameObject("Prefabs");
			// The prefab holder is inactive, so the item, sword item and reward templates stay
			// inactive in the hierarchy.
			prefabs.SetActive(false);
			var installer = prefabs.AddComponent<ForHireAppInstaller>();
			var item = SceneBuilder.Build<PlayerJobItemView>(prefabs.transform);
			var panel = SceneBuilder.Build<PlayerJobProgressPanel>(item.transform, 2);
			panel.gameObject.SetActive(true);
			SceneBuilder.Set(item, "_progressPanel", panel);
			SceneBuilder.Set(F<SoundGroup>(item, "_showRewardSound"), "_clips", new[] { AudioClip.Create("reward", 100, 1, 100, false) });
			var swordItem = SceneBuilder.Build<SwordSelectionItem>(prefabs.transform);
			SceneBuilder.Set(swordItem, "_levelBadgePrefabs", new[] { SceneBuilder.Build<SwordBadge>() });
			board = SceneBuilder.Build<ForHireMainView>(null, 2);
			// Pages whose name contains "List" go under _pageGroup; the others go under
			// _overlayPageGroup. For example, "_adventureJobListPage" goes to the first and
			// "_shortenJobOverlayPage" to the second.
			foreach (var page in new[] { "_playerJobListPage", "_adventureJobListPage", "_swordSelectionPage", "_stopJobOverlayPage", "_shortenJobOverlayPage" })
				F<Component>(board, page).transform.SetParent(F<Component>(board, page.Contains("List") ? "_pageGroup" : "_overlayPageGroup").transform, false);
			SceneBuilder.Set(installer, "_mainView", board);
			SceneBuilder.Set(installer, "_playerJobItemPrefab", item);
			SceneBuilder.Set(installer, "_jobRewardPrefab", SceneBuilder.Build<JobRewardPrefab>(prefabs.transform));
			SceneBuilder.Set(installer, "_swordSelectionItemPrefab", swordItem);
			// The scene's container returned by InstallScene, which Item and Show use afterwards.
			_app = host.InstallScene(installer, board.gameObject);
			board.gameObject.SetActive(true);
		};
		SceneManager.sceneLoaded += build;
		host.Resolve<LaunchAppCommand>().Execute(host.Apps["ForHireApp"], null);
		Assert.True(host.StepUntil(() => board != null));
		host.Step();
		return board;
	}

	PlayerJobItemView Item(GameHost host, uint id)
	{
		// Makes the item through the scene container's factory, passing the job, and gives it a
		// fresh parent outside the board.
		var item = _app.Resolve<PlayerJobItemView.Factory>().Create(Job(host, id));
		item.transform.SetParent(new GameObject("list").transform, false);
		return item;
	}

	/// <summary>
	/// Builds the board, shows a job list view and returns a function. The function reads the job
	/// ids of the list's children in order each time it is called, so it sees later changes.
	/// </summary>
	Func<uint[]> JobList(GameHost host)
	{
		Board(host);
		var parent = F<Transform>(Show(host, SceneBuilder.Build<PlayerJobListView>()), "_playerJobsParent");
		return () => parent.Cast<Transform>().Select(t => F<PlayerJob>(t.GetComponent<PlayerJobItemView>(), "_playerJob").Id).ToArray();
	}

	[Fact]
	public void JobList_TutorialJobAlone_ThenFiveValidJobs_ActiveFirst_CompletedLast()
	{
		using (var host = TestGame.Start())
		{
			var listed = JobList(host);
			// Before the tutorial job is completed, it is the only job listed.
			Assert.Equal(new uint[] { 1001 }, listed());
			Start(host, 1001);
			Answered(host, host.Resolve<PlayerJobController>().CompleteJob(Job(host, 1001)));
			Start(host, 1004);
			host.Step();
			// After 1001 is completed and 1004 started, the started 1004 leads, followed by 1002,
			// 1003, 1005 and 1006.
			Assert.Equal(new uint[] { 1004, 1002, 1003, 1005, 1006 }, listed());
		}
	}

	[Fact]
	public void JobValidator_DropsJobsWithAMissingQuestGiverOrTaskContent()
	{
		using (var host = TestGame.Start(h =>
		{
			// Removes character 3 and map location 602 from the content before boot, and marks the
			// tutorial job completed.
			h.Server.Content("character").First(c => (uint)c["id"] == 3).Remove();
			h.Server.Content("map_location").First(c => (uint)c["id"] == 602).Remove();
			h.Server.Player.CompletedJobs.Add(1001);
		}))
		{
			// Only 1001 to 1003 stay valid. On the board, the completed 1001 is listed after them.
			Assert.Equal(new uint[] { 1001, 1002, 1003 }, host.Resolve<PlayerJobRepository>().GetAllPlayerJobs().Where(j => j.IsValid).Select(j => j.Id));
			Assert.Equal(new uint[] { 1002, 1003, 1001 }, JobList(host)());
		}
	}

	[Fact]
	public void TutorialJobItem_Starts_CompletesOnTheSword_ClaimsItsRewards()
	{
		using (var host = TestGame.Start())
		{
			Board(host);
			var item = Item(host, 1001);
			// The tutorial job's item has two reward children.
			Assert.Equal(2, F<RectTransform>(item, "_rewardPanel").childCount);
			Assert.True(host.StepUntil(() => F<RawImage>(item, "_characterImage").texture != null && Text(item, "_jobTitle") == "First Job"));

			item.StartJob();
			// The start button is disabled while the start request is pending, and enabled again
			// after it is answered.
			Assert.False(F<Button>(item, "_startButton").enabled);
			Assert.True(host.StepUntil(() => F<Button>(item, "_startButton").enabled));
			Assert.True(host.StepUntil(() => On(item, "_activeRect")));
			// The tutorial item shows no stop button while it is active.
			Assert.False(On(item, "_stopButton"));

			// Viewing sword 101 completes the tutorial job's task.
			host.Resolve<SwordDetailsViewedSignal.Trigger>().Fire(host.Resolve<SwordRepository>().GetSwordById(101));
			Assert.True(host.StepUntil(() => On(item, "_completedRect")));
			item.CollectRewards();
			Assert.True(On(item, "_collectedRect"));
			Assert.True(host.StepUntil(() => host.Resolve<PlayerJobController>().IsJobCompleted(Job(host, 1001))));
			Assert.Contains(1001u, host.Server.Player.CompletedJobs);
			// Collecting gives the server player 600 credits and sword 104.
			Assert.Equal(600, host.Server.Player.Credits);
			Assert.Contains(host.Server.Player.Swords, s => s.Id == 104);
		}
	}

	[Fact]
	public void JobItem_SelectWhileAnotherRuns_StopsItAfterTheOverlay_ThenStopsOnItsOwn()
	{
		using (var host = TestGame.Start())
		{
			var board = Board(host);
			Start(host, 1001);
			var item = Item(host, 1002);
			// Selecting 1002 while 1001 runs only opens the stop overlay, naming the running job;
			// the server still has 1001 active.
			item.SelectJob();
			Assert.Equal("Stop the job First Job?", Text(board, "_stopJobOverlayText"));
			Assert.Equal(1001u, host.Server.Player.ActiveJobs.Single().Id);
			// Hiding the overlay stops 1001 and starts 1002, after steps.
			board.HideJobOverlay();
			Assert.False(On(board, "_stopJobOverlayPage"));
			Assert.True(host.StepUntil(() => host.Resolve<PlayerJobController>().IsJobActive(Job(host, 1002))));
			Assert.Equal(1002u, host.Server.Player.ActiveJobs.Single().Id);
			Assert.True(host.StepUntil(() => On(item, "_activeRect") && On(item, "_stopButton")));

			// The stop overlay for the item's own running job. Hiding it stops the job, and the
			// item returns to its inactive state.
			item.ShowStopJobOverlay();
			Assert.Equal("Stop the job Meet the Locals?", Text(board, "_stopJobOverlayText"));
			board.HideJobOverlay();
			Assert.True(host.StepUntil(() => !host.Resolve<PlayerJobController>().IsAnyJobActive()));
			Assert.Empty(host.Server.Player.ActiveJobs);
			Assert.True(host.StepUntil(() => On(item, "_inactiveRect")));
		}
	}

	[Fact]
	public void ActiveJob_CompletesATaskOnlyOnItsContent_ALocationTaskOnItsPlace()
	{
		using (var host = TestGame.Start())
		{
			var jobs = host.Resolve<PlayerJobController>();
			var place = host.Resolve<MapLocationViewedSignal.Trigger>();
			Start(host, 1002);
			// The active job's current task points to the Contacts app.
			Assert.Same(host.Apps["ContactsApp"], jobs.GetActiveSeldeTraettings());
			// Viewing character 3 and place 601 before the task that needs them leaves the step
			// count at 0.
			ViewCharacter(host, 3);
			place.Fire(601);
			Assert.Equal(0, host.Server.Player.ActiveJobs.Single().Nr);
			// Viewing character 2 advances the job, and the next task points to the Maps app.
			ViewCharacter(host, 2);
			Assert.True(host.StepUntil(() => jobs.GetActiveSeldeTraettings() == host.Apps["MapsApp"]));
			// Place 0 does not advance the job; 601 does, which brings the job to step 2 and
			// points it back at the board.
			place.Fire(0);
			place.Fire(601);
			Assert.True(host.StepUntil(() => jobs.GetActiveSeldeTraettings() == host.Apps["ForHireApp"]));
			Assert.Equal(2, host.Server.Player.ActiveJobs.Single().Nr);
		}
	}

	[Fact]
	public void ProgressPanel_StepHintDotsAndObjectives()
	{
		using (var host = TestGame.Start())
		{
			var icon = new Sprite();
			// Gives MapsApp a known icon, so the scene objective's image can be compared by
			// reference.
			SceneBuilder.Set(host.Apps["MapsApp"], "_icon", icon);
			Start(host, 1002);
			ViewCharacter(host, 2);
			Assert.True(host.StepUntil(() => host.Resolve<PlayerJobController>().GetJobState(Job(host, 1002)).nr == 1));
			var panel = Show(host, SceneBuilder.Build<PlayerJobProgressPanel>(null, 2));
			// Step index 1 is shown as "Step 2".
			panel.SetProgress(Job(host, 1002), 1);
			Assert.Equal("Step 2", Text(panel, "_stepText"));
			Assert.Equal("Go to the castle.", Text(panel, "_stepDescriptionText"));
			Assert.Equal(7, F<RectTransform>(panel, "_progressPanel").childCount);
			var dots = F<RectTransform>(panel, "_progressPanel").GetComponentsInChildren<ProgressDot>();
			host.Step(120);
			var sprites = new[] { "_completedSprite", "_activeSprite", "_inactiveSprite" };
			// Maps each dot to the sprite field its image currently shows. The expected result is
			// completed, active, inactive, in that order.
			Assert.Equal(sprites, dots.Select(d => sprites.First(f => F<Sprite>(d, f) == F<Image>(d, "_dotImage").sprite)));
			var action = F<StepActionView>(panel, "_actionObjective");
			Assert.Equal("Visit a place", Text(action, "_stepText"));
			Assert.Same(icon, F<Image>(F<StepObjectiveView>(panel, "_sceneObjective"), "_image").sprite);

			// At step 2 the description asks for the reward, and the action objective is hidden.
			panel.SetProgress(Job(host, 1002), 2);
			Assert.Equal("Collect your reward!", Text(panel, "_stepDescriptionText"));
			Assert.False(action.gameObject.activeSelf);
		}
	}

	[Fact]
	public void JobMessages_NotifyOnStartAndAfterDialogues_ObjectiveButtonLaunchesTheTasksApp()
	{
		using (var host = TestGame.Start())
		{
			var bar = Show(host, SceneBuilder.Build<TopBarView>());
			var shower = Show(host, SceneBuilder.Set(SceneBuilder.Build<PlayerJobMessageShower>(), "_topBarView", bar));
			shower.gameObject.SetActive(false);
			shower.gameObject.SetActive(true);
			Start(host, 1002);
			// Starting a job shows the inventory and both job sections in the top bar, and hides
			// the rank section.
			Assert.True(On(bar, "_inventory") && On(bar, "_jobInfoSection") && On(bar, "_jobHintSection"));
			Assert.False(On(bar, "_rankSection"));

			bar.ShowInventory(false);
			ViewCharacter(host, 2);
			Assert.True(host.StepUntil(() => host.Resolve<PlayerJobController>().GetJobState(Job(host, 1002)).nr == 1));
			host.Step(5);
			Assert.False(On(bar, "_inventory"));
			var messages = host.Resolve<CharacterMessageController>();
			string shown = null;
			Dialogue next;
			// Requests dialogues until none is given synchronously; shown keeps the text of the
			// last one received.
			do { next = null; messages.RequestDialogue(d => next = d); shown = next != null ? next.Text : shown; } while (next != null);
			Assert.Equal("Read about me!", shown);
			// Clearing the messages brings the inventory back.
			messages.Clear();
			Assert.True(On(bar, "_inventory"));

			SeldeTraettings launched = null;
			host.Resolve<QuavaVioDidLaunchSignal>().Event += app => launched = app;
			// A click with no event data hides the inventory and, after steps, launches the Maps
			// app of the current task.
			Show(host, SceneBuilder.Set(SceneBuilder.Build<ObjectiveSceneButton>(), "_topBarView", bar)).OnPointerClick(null);
			Assert.False(On(bar, "_inventory"));
			Assert.True(host.StepUntil(() => launched != null));
			Assert.Same(host.Apps["MapsApp"], launched);
		}
	}

	[Fact]
	public void Board_Tabs_AdventureLock_OverlaysRunOnce_Header()
	{
		using (var host = TestGame.Start())
		{
			int playerPages = 0, adventurePages = 0, runs = 0;
			host.Resolve<PlayerJobsPageViewedSignal>().Event += () => playerPages++;
			host.Resolve<AdventureJobsPageViewedSignal>().Event += () => adventurePages++;
			var board = Board(host);
			var tab = F<UI.PageSystem.TabButton>(board, "_adventureJobButton");
			// The adventure tab starts locked, yet ShowAdventureJobList still shows its page. Each
			// page-viewed signal fires once.
			Assert.True(tab.IsLocked);
			board.ShowAdventureJobList();
			Assert.True(On(board, "_adventureJobListPage"));
			board.ShowPlayerJobList();
			Assert.True(On(board, "_playerJobListPage") && !On(board, "_adventureJobListPage"));
			Assert.Equal((1, 1), (playerPages, adventurePages));

			// Adds swords 104 to 106 to the local player state. The player-updated signal then
			// makes the tab unlock.
			foreach (var id in new uint[] { 104, 105, 106 })
				host.Resolve<Common.User.Player>().PlayerState.swords.Add(new GalnoRex.PlayerStateVO.SwordState { id = id });
			host.Resolve<Common.User.PlayerUpdatedSignal.Trigger>().Fire();
			Assert.False(tab.IsLocked);

			board.ShowStopJobOverlay("Forest Walk", () => runs++);
			Assert.Equal("Stop the job Forest Walk?", Text(board, "_stopJobOverlayText"));
			// The stop overlay's action runs on the first hide only; the second hide runs nothing.
			// The shorten overlay closed with HideOverlays does not run its action, so runs ends
			// at 1.
			board.HideJobOverlay();
			board.HideJobOverlay();
			board.ShowShortenJobOverlay(25, () => runs++);
			Assert.Equal("Finish now for 25 credits", Text(board, "_shortenJobOverlayText"));
			board.HideOverlays();
			board.HideJobOverlay();
			Assert.Equal(1, runs);

			var header = Show(host, SceneBuilder.Build<SwordSelectLocalizeHeader>()).GetComponent<TMP_Text>();
			Assert.Equal("Choose <#959B2FFF><size=+16>two</size></color> Magiswords", header.text);
		}
	}

	[Fact]
	public void SwordSelection_BestFirst_ExactlyTwo_CutTime_Resolves()
	{
		using (var host = TestGame.Start())
		{
			var view = F<SwordSelectionView>(Board(host), "_swordSelectionView");
			var timer = F<TMP_Text>(F<TimerView>(view, "_timer"), "_timeText");
			// The 1000 s job duration shows as 00:16:40.
			var job = new AdventureJob(new AdventureJobVO { id = 9001, duration = 1000 });
			Sword[] picked = null;
			view.SelectSwords(job).Then(s => picked = s);
			host.Step();
			var items = F<RectTransform>(view, "_swordGrid").GetComponentsInChildren<SwordSelectionItem>();
			Assert.Equal((3, 101u), (items.Length, items[0].Sword.Id));
			Assert.Equal("00:16:40", timer.text);

			items[0].SelectSword();
			items[1].SelectSword();
			// With two swords picked, the timer shows 850 s (00:14:10). The start button is
			// enabled, and a third sword is refused.
			Assert.Equal("00:14:10", timer.text);
			Assert.True(F<Button>(view, "_startButton").interactable);
			Assert.False(F<Button>(items[2], "_button").interactable);
			Assert.False(view.SelectSword(items[2]));
			Assert.Equal("00:14:10", timer.text);
			items[1].SelectSword();
			// Deselecting the second sword leaves one pick, and the timer shows 900 s (00:15:00).
			Assert.Equal("00:15:00", timer.text);
			items[2].SelectSword();
			view.ConfirmSelection();
			// Confirming resolves with the picked swords in the order they were picked: items 0
			// and 2.
			Assert.Equal(new[] { items[0].Sword, items[2].Sword }, picked);

			view.SelectSwords(job).Then(s => picked = s);
			// Cancelling resolves the new selection with an empty array.
			view.CancelSelection();
			Assert.Empty(picked);
		}
	}
}
