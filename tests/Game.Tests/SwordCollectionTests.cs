/*
 * Runs the sword collection app inside a test host. App launches the app's scene through the
 * AppController, waits until it is active and records the sword id of each later launch signal in
 * Launched. It then builds the views and prefab templates, wires their private fields through
 * SceneBuilder and installs them. Tests cover the owned-sword pager and letter wheel, the
 * all-swords grid with its drag, snap and search, the detail page for unlocked and locked swords,
 * and the controller's owned and job sword lists. Opening a sword is checked by comparing Launched
 * with the expected id.
 */
using System;
using System.Linq;
using CalvaVan.SeldeTra.SwordCollectionApp;
using CalvaVan.UI;
using Common.Content;
using Common.Repositories;
using Newtonsoft.Json.Linq;
using SeldeTra;
using SeldeTra.Achievements;
using SeldeTra.ContactsApp;
using SeldeTra.VideosApp;
using Stubs.Server;
using Temple.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using B = SceneBuilder;

public class SwordCollectionTests
{
	// The sword app's scene as the host builds it: the installer's prefabs, the main view's three pages, my swords and the grid.
	internal sealed class App : IDisposable
	{
		public GameHost Host;
		public SwordCollectionMainView Main;
		public SwordDetailView Detail;
		public MySwordsView Mine;
		public AllSwordsView Field;
		public SwordCollectionImageController Grid;
		/// <summary>
		/// Sword id from the most recent QuavaVioDidLaunchWithArgsSignal.
		/// </summary>
		public uint Launched;

		public App(Action<GameHost> before = null)
		{
			// Episode rows' rewards belong to the videos app; the rows here go without them.
			Host = TestGame.Start(h => { foreach (JObject e in h.Server.Content("episode")) e.Remove("reward_combinations"); before?.Invoke(h); });
			Host.Resolve<AppController>().LaunchQuavaVio(Host.Apps["SwordCollectionApp"]);
			Assert.True(Host.StepUntil(() => SceneManager.GetActiveScene().name == "SwordCollectionApp"));
			// Subscribed only after the scene is active, so Launched reflects swords opened from
			// within the app.
			Host.Resolve<QuavaVioDidLaunchWithArgsSignal>().Event += a => Launched = ((SwordAppLaunchArgs)a).SwordId;
			Build();
			Host.Step(2);
		}

		/// <summary>Builds the scene's objects in the host's loaded sword app scene.</summary>
		public App(GameHost host) { Host = host; Build(); }

		void Build()
		{
			var prefabs = new GameObject("SwordPrefabs").transform;
			prefabs.gameObject.SetActive(false);
			// Five badge templates named Badge0 to Badge4; instantiated copies carry the "(Clone)"
			// suffix the tests look for.
			var badges = Enumerable.Range(0, 5).Select(i => { var b = B.Build<SwordBadge>(prefabs); b.name = "Badge" + i; return b; }).ToArray();
			var root = new GameObject("SwordCollection", typeof(RectTransform), typeof(Canvas));
			root.SetActive(false);
			Main = B.Build<SwordCollectionMainView>(root.transform);
			var group = G<PageGroup>(Main, "_pageGroup");
			// The page group's existing children are removed so only the three pages below remain
			// in it.
			foreach (Transform t in group.transform) UnityEngine.Object.Destroy(t.gameObject);
			var pages = new[] { "_mySwordsPage", "_allSwordsPage", "_swordDetailPage" }.Select(f => G<Page>(Main, f)).ToArray();
			foreach (var p in pages) p.transform.SetParent(group.transform, false);
			Detail = B.Build<SwordDetailView>(pages[2].transform, 2);
			Detail.gameObject.AddComponent<Image>();
			var scroll = G<EpisodeDetailListView>(Detail, "_videoList").GetComponentInChildren<ScrollRect>(true);
			scroll.content = B.Build<RectTransform>(scroll.transform);
			scroll.content.gameObject.SetActive(true);
			scroll.gameObject.AddComponent<ScrollRectInitialDragFilter>();
			Mine = B.Build<MySwordsView>(pages[0].transform, 2);
			Field = B.Build<AllSwordsView>(pages[1].transform);
			// Grid cells are 100 apart, which is why a finished snap leaves content x on a
			// multiple of 100.
			Field.Diameter = 100;
			Set(Field, ("_minVelocity", 5f), ("_maxDistance", 400f), ("_velocityZoomDamping", 30f), ("_damping", 0.05f), ("_useSnapping", true));
			Grid = G<RectTransform>(Field, "_content").gameObject.AddComponent<SwordCollectionImageController>();
			Set(Grid, ("_allSwordsView", Field), ("_maxDistanceMagnitude", 250f), ("_levelBadgePrefabs", badges));
			B.Fill(Grid);
			var cell = Set(B.Build<AllSwordsItemView>(prefabs), ("_lockedMaterial", new Material()), ("_startAnimationDistance", 100f), ("_animationCurve", AnimationCurve.Linear(0, 0, 1, 1)));
			var game = B.Build<RelatedGameView>(prefabs);
			game.gameObject.AddComponent<Button>();
			var installer = Set(root.AddComponent<SwordCollectionInstaller>(), ("_mainView", Main), ("_swordCollectionController", Grid), ("_allSwordItemView", cell),
				("_ownedSwordView", Set(B.Build<OwnedSwordView>(prefabs), ("_levelBadgePrefabs", badges))), ("_game", game),
				("_episodeListItem", B.Build<EpisodeListItemView>(prefabs)), ("_episodeReward", B.Build<EpisodeReward>(prefabs)),
				("_achievement", B.Build<AchievementItemView>(prefabs)), ("_contactRelatedView", B.Build<ContactRelatedView>(prefabs)));
			// My swords is the page shown first.
			Set(group, ("_startPage", pages[0]));
			Set(Main, ("_swordDetailView", Detail));
			// Views and templates are activated only after every field is set, and the root only
			// after the installer has run.
			foreach (var c in new Component[] { Main, Detail, Mine, Field }) c.gameObject.SetActive(true);
			foreach (Transform t in prefabs) t.gameObject.SetActive(true);
			Host.InstallScene(installer, root);
			root.SetActive(true);
		}

		public Sword Sword(uint id) { return Host.Resolve<SwordRepository>().GetSwordById(id); }
		public AllSwordsItemView[] Cells() { return Grid.GetComponentsInChildren<AllSwordsItemView>(); }
		public void Dispose() { Host.Dispose(); }
	}

	static T G<T>(object o, string field) { return (T)B.Get(o, field); }
	static string Text(object o, string field) { return G<TMP_Text>(o, field).text; }
	static GameObject Go(object o, string field) { var v = B.Get(o, field); return v as GameObject ?? ((Component)v).gameObject; }
	static T Set<T>(T o, params (string, object)[] fields) where T : class { foreach (var (f, v) in fields) B.Set(o, f, v); return o; }
	static PointerEventData Drag(float x, float y = 0) { return new PointerEventData { delta = new Vector2(x, y) }; }

	[Fact]
	public void MySwords_PagesByName_WheelPicksALetter_SwordOpens()
	{
		using (var app = new App(h => h.Server.Player.Swords[0].Xp = 200))
		{
			Func<string> label = () => Text(app.Mine, "_currentSwordName") + " " + Text(app.Mine, "_currentIndexText");
			// The label shows the current name and its index out of the three owned swords.
			Assert.Equal("Banana Sword 001/003", label());
			// Stepping back from the first sword wraps to the third.
			app.Mine.ShowNextSword(-1);
			Assert.Equal("Ice Sword 003/003", label());
			app.Mine.ShowNextSword();
			app.Mine.ShowNextSword();
			Assert.Equal("Fire Sword 002/003", label());
			app.Host.Step(30);
			var view = G<RectTransform>(app.Mine, "_swordsParent").GetComponentsInChildren<OwnedSwordView>().Single();
			Assert.Equal("Fire Sword", view.name);
			Assert.NotNull(G<RawImage>(view, "_swordImage").texture);
			var badge = view.GetComponentInChildren<SwordBadge>();
			Assert.Equal("Badge1(Clone)", badge.name);
			Assert.Equal(new Color(0xC0 / 255f, 0x39 / 255f, 0x2B / 255f), G<Image>(badge, "_shieldImage").color);
			// The sword given 200 xp before start shows its badge half filled.
			Assert.Equal(0.5f, G<Image>(badge, "_progress").fillAmount);

			var wheel = G<LetterWheel>(app.Mine, "_letterWheel");
			var letters = G<RectTransform>(wheel, "_parent").GetComponentsInChildren<LetterWheelLetter>();
			Assert.Equal("ABCDEFGHIJKLMNOPQRSTUVWXYZ", string.Concat(letters.Select(l => l.Text.text)));
			// Only the letters that start an owned sword's name are enabled.
			Assert.Equal("BFI", string.Concat(letters.Where(l => l.enabled).Select(l => l.Text.text)));
			char picked = ' ';
			wheel.LetterWasSelected += c => picked = c;
			// From F (69 degrees) a steady drag of 8 degrees a frame, released at 93: the flick carries on to I (111).
			app.Host.Step(90);
			wheel.OnBeginDrag(Drag(0));
			for (int i = 0; i < 48; i++) { wheel.OnDrag(Drag(-16)); app.Host.Step(); }
			wheel.OnEndDrag(Drag(0));
			Assert.True(app.Host.StepUntil(() => picked != ' '));
			// The wheel's pick moves the pager to a sword with that initial, and opening it
			// launches the first sword in the repository whose name starts with it.
			Assert.Equal('I', picked);
			Assert.Equal(picked, Text(app.Mine, "_currentSwordName")[0]);
			app.Mine.ShowSelectedSwordDetails();
			app.Host.Step(2);
			Assert.Equal(app.Host.Resolve<SwordRepository>().GetAllSwords().First(s => s.Name[0] == picked).Id, app.Launched);
		}
	}

	[Fact]
	public void MySwords_NoOwnedSword_ShowsNone_WheelStaysStill()
	{
		// With no owned swords, the pager shows an empty name and no view, no letter is enabled
		// and a drag leaves the wheel at z 0.
		using (var app = new App(h => h.Server.Player.Swords.Clear()))
		{
			app.Mine.ShowNextSword();
			var wheel = G<LetterWheel>(app.Mine, "_letterWheel");
			var letters = G<RectTransform>(wheel, "_parent");
			wheel.OnBeginDrag(Drag(0));
			wheel.OnDrag(Drag(-40));
			wheel.OnEndDrag(Drag(0));
			app.Host.Step(60);
			Assert.Equal("", Text(app.Mine, "_currentSwordName"));
			Assert.Empty(G<RectTransform>(app.Mine, "_swordsParent").GetComponentsInChildren<OwnedSwordView>());
			Assert.DoesNotContain(letters.GetComponentsInChildren<LetterWheelLetter>(), l => l.enabled);
			Assert.Equal(0, letters.localEulerAngles.z);
		}
	}

	[Fact]
	public void AllSwords_GridFills_CellsShowLockOrBadge_DragSnaps_TapOpens()
	{
		using (var app = new App())
		{
			bool viewed = false;
			app.Host.Resolve<AllSwordsPageViewedSignal>().Event += () => viewed = true;
			app.Main.ShowAllSwordsPage();
			Assert.True(viewed);
			Assert.True(app.Host.StepUntil(() => app.Cells().Length > 0));
			// Cells appear over several frames: the first have arrived when between 1 and 8 exist,
			// and after 30 more steps there are 21.
			Assert.InRange(app.Cells().Length, 1, 8);
			app.Host.Step(30);
			var cells = app.Cells();
			Assert.Equal(21, cells.Length);
			Func<float, float, AllSwordsItemView> at = (x, y) => cells.Single(c => c.Coordinates == new Vector3(x, y, 0));
			// Sword ids at the centre, above it, right of it and left of it.
			Assert.Equal(new uint[] { 104, 101, 105, 107 }, new[] { at(0, 0), at(0, 1), at(1, 0), at(-1, 0) }.Select(c => c.Sword.Id));
			// Locked sword 104 gets a material on its image and no badge; owned sword 101 has no
			// material and a badge copy.
			Assert.NotNull(G<RawImage>(at(0, 0), "_swordImage").material);
			Assert.Null(at(0, 0).GetComponentInChildren<SwordBadge>());
			Assert.Null(G<RawImage>(at(0, 1), "_swordImage").material);
			Assert.Equal("Badge1(Clone)", at(0, 1).GetComponentInChildren<SwordBadge>().name);
			Assert.Equal(1.4f, at(0, 0).transform.localScale.x, 2);
			// Scale is 1.4 at the centre; at (-2, -1), √5 away, it is 1/√5 + 0.4 ≈ 0.85.
			Assert.Equal(1 / Mathf.Sqrt(5) + 0.4f, at(-2, -1).transform.localScale.x, 2);

			var content = G<RectTransform>(app.Field, "_content");
			app.Field.OnBeginDrag(Drag(0));
			// Six drags of (30, 2) then a release: the content keeps moving right and gains z,
			// then settles with x on a multiple of 100 and y and z at 0.
			for (int i = 0; i < 6; i++) { app.Field.OnDrag(Drag(30, 2)); app.Host.Step(); }
			app.Field.OnEndDrag(Drag(0));
			float released = content.localPosition.x;
			app.Host.Step();
			Assert.True(content.localPosition.x > released && content.localPosition.z > 0);
			Assert.True(app.Host.StepUntil(() => content.localPosition == new Vector3(Mathf.Round(content.localPosition.x / 100) * 100, 0, 0) && content.localPosition.x > released));
			app.Host.Step(30);
			Assert.Equal(21, app.Cells().Length);

			// A sword chosen while the grid's own snap still moves the content is brought to the centre.
			Set(app.Field, ("_snapSpeed", 100f));
			content.localPosition += new Vector3(40, 0, 0);
			app.Host.Step();
			// Picks a cell more than 150 from the centre, whose negated local position is where
			// the content must end up.
			var chosen = app.Cells().First(c => (c.transform.localPosition + content.localPosition).magnitude > 150);
			var centred = -chosen.transform.localPosition;
			app.Field.SnapToSword(chosen);
			Assert.True(app.Host.StepUntil(() => content.localPosition == centred));
			var tapped = app.Cells().Last();
			tapped.GoToSwordDetailPage();
			app.Host.Step(2);
			Assert.Equal(tapped.Sword.Id, app.Launched);
		}
	}

	[Fact]
	public void Search_NarrowsTheGrid_AndReportsTheText()
	{
		using (var app = new App())
		{
			app.Main.ShowAllSwordsPage();
			app.Host.Step(30);
			string searched = null;
			app.Host.Resolve<SwordFilteredSearchSignal>().Event += t => searched = t;
			var input = G<TMP_InputField>(app.Grid, "_inputText");
			input.text = "zzz";
			app.Grid.FilterSwords();
			app.Host.Step(5);
			Assert.Empty(app.Cells());
			// With no match, the badge copies stay as children of the grid instead of being
			// destroyed.
			Assert.Contains(app.Grid.GetComponentsInChildren<SwordBadge>(true), b => b.transform.parent == app.Grid.transform && b.name == "Badge1(Clone)");
			input.text = "ICE";
			app.Grid.FilterSwords();
			app.Host.Step(30);
			Assert.Equal(21, app.Cells().Length);
			Assert.All(app.Cells(), c => Assert.Equal("Ice Sword", c.Sword.Name));
			// Counting inactive cells too still gives 21, so the search builds no extra cells.
			Assert.Equal(21, app.Grid.GetComponentsInChildren<AllSwordsItemView>(true).Length);
			// FilterSwords alone reports nothing; the search text is sent only by
			// DoneFilteringSwords.
			Assert.Null(searched);
			app.Grid.DoneFilteringSwords();
			Assert.Equal("ICE", searched);
		}
	}

	[Fact]
	public void Detail_UnlockedPage_LockedHint_Back()
	{
		// Achievements 951 and 952 are granted before start, feeding the detail page's achievement
		// list.
		using (var app = new App(h => h.Server.Player.Achievements.AddRange(new uint[] { 951, 952 })))
		{
			var d = app.Detail;
			string atSignal = null;
			bool mine = false;
			// The handler records the name together with both column flags as they stand when the
			// signal fires.
			app.Host.Resolve<SwordDetailsViewedSignal>().Event += s => atSignal = s.Name + " " + Go(d, "_achievementsColumn").activeSelf + " " + Go(d, "_relatedContacts").activeSelf;
			app.Host.Resolve<MySwordsPageViewedSignal>().Event += () => mine = true;
			var group = G<PageGroup>(app.Main, "_pageGroup");
			var scroll = G<EpisodeDetailListView>(d, "_videoList").GetComponentInChildren<ScrollRect>(true);
			Func<string> episodes = () => string.Join(",", scroll.content.GetComponentsInChildren<EpisodeListItemView>().Select(e => Text(e, "_numberText")));

			app.Main.ShowSwordDetailPage(app.Sword(102));
			app.Host.Step(2);
			Assert.Same(B.Get(app.Main, "_swordDetailPage"), group.CurrentPage);
			Assert.Equal("Ice Sword False True", atSignal);
			Assert.Equal("S1 E1,S1 E2", episodes());
			// With two episodes the list scrolls; the single-episode list below has scrolling
			// disabled.
			Assert.True(scroll.enabled);
			Assert.False(Go(d, "_originsColumn").activeSelf);
			app.Main.ShowPreviousPage();
			Assert.Same(B.Get(app.Main, "_mySwordsPage"), group.CurrentPage);

			app.Main.ShowSwordDetailPage(app.Sword(101));
			app.Host.Step(10);
			Assert.Equal("Fire Sword True True", atSignal);
			Assert.Equal("Fire Sword|Fire Sword from the sword vault.|Volcano", string.Join("|", new[] { "_swordName", "_swordDescription", "_originsText" }.Select(f => Text(d, f))));
			Assert.Equal(new Color(0x3A / 255f, 0x6E / 255f, 0xA5 / 255f), G<Image>(d, "_detailBackground").color);
			Assert.True(Go(d, "_originsColumn").activeSelf);
			Assert.Equal("Fire Sword", G<RectTransform>(d, "_swordHolder").GetComponentInChildren<OwnedSwordView>().name);
			Assert.Equal("S1 E1", episodes());
			Assert.False(scroll.enabled);
			Assert.Equal(new[] { "Hot Stuff" }, G<RectTransform>(d, "_achievementsContent").GetComponentsInChildren<AchievementItemView>().Select(a => Text(a, "_name")));
			var game = Go(d, "_relatedGamesView").GetComponentsInChildren<RelatedGameView>().Single();
			Assert.Equal("Sword Dash", Text(game, "_name"));
			game.GetComponent<Button>().OnPointerClick(null);
			// The related game's button opens a URL ending in /games/dash.
			Assert.EndsWith("/games/dash", Application.OpenedUrls.Last());
			Assert.Equal("Vambre", G<Character>(Go(d, "_relatedContacts").GetComponentsInChildren<ContactRelatedView>().Single(), "_character").Name);

			var locked = G<LockedContentView>(app.Main, "_lockedContentView");
			// Locked sword 104 opens the detail page with the locked view shown and its unlock
			// hint.
			app.Main.ShowSwordDetailPage(app.Sword(104));
			Assert.True(locked.gameObject.activeSelf);
			Assert.Equal("Find it in the shop or on a job.", Text(locked, "_unlockHintText"));
			Assert.Same(B.Get(app.Main, "_swordDetailPage"), group.CurrentPage);
			app.Main.ShowMySwords();
			Assert.True(mine);
			Assert.Same(B.Get(app.Main, "_mySwordsPage"), group.CurrentPage);
		}
	}

	[Fact]
	public void Controller_OwnedSwords_JobSwordsSponsoredFirstSeededByJob()
	{
		// Swords 104 to 107 are added at level 1 before start, so all seven ids are owned.
		using (var host = TestGame.Start(h => h.Server.Player.Swords.AddRange(new uint[] { 104, 105, 106, 107 }.Select(id => new SwordState { Id = id, Level = 1 }))))
		{
			var swords = host.Resolve<SwordAppController>();
			Assert.Equal(new uint[] { 101, 102, 103, 104, 105, 106, 107 }, swords.GetOwnedSwords().Select(s => s.Id));
			Func<uint, string> job = id => string.Join(",", swords.GetAdventureJobSwords(id, 4).Select(s => s.Id));
			var first = job(1003);
			// An unrelated Random call between the two lookups does not change the result, so the
			// job id alone decides the picks.
			UnityEngine.Random.Range(0, 100);
			Assert.Equal(first, job(1003));
			// Sword 104 comes first, followed by three other ids from 101 to 107.
			Assert.Matches(@"^104(,10[1-7]){3}$", first);
			// Without a count, six swords are returned, and another job id gives a different set.
			Assert.Equal(6, swords.GetAdventureJobSwords(1004).Count());
			Assert.NotEqual(first, job(1004));
		}
	}
}
