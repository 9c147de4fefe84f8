/*
 * Drives the shop scene of a test host through its public and serialized members. ShopScene.Open
 * starts the host and builds the main view, the prefab templates, the random-sword carousel and
 * the installer. It wires their private fields by name through SceneBuilder, installs them and
 * steps one frame. Each test opens a fresh scene in a using block, so Dispose tears the host down
 * afterwards. Tests tap views, confirm or cancel purchases and step the host until a signal, a
 * page flag or the credits change. They then check labels, prices, server state, cooldown texts
 * and carousel slot positions.
 */
using System;
using System.Linq;
using Common;
using Common.Content;
using Common.Repositories;
using Common.User;
using GalnoRex.Content;
using GalnoRex.Signals;
using SeldeTra.BigBroccoliBashApp;
using SeldeTra.RewardsApp.RewardViews;
using SeldeTra.ShopApp;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ShopScene;

/// <summary>The shop scene's objects, built as the host would, joined by the shop's own installer.</summary>
public sealed class ShopScene : IDisposable
{
	public GameHost Host;
	public ShopMainView View;
	public ShopRandomSwordCarousel Carousel;
	/// <summary>
	/// Container returned by InstallScene; tests resolve the shop's own factories from it, while
	/// host-wide signals and repositories come from Host.Resolve.
	/// </summary>
	public Zenject.DiContainer App;
	public GameObject ClaimPage;

	/// <summary>
	/// A one-sample, one-channel, non-streamed clip wrapped in a SoundGroup asset, so every view
	/// that plays sounds has a clip to play.
	/// </summary>
	public static SoundGroup Sounds() => SceneBuilder.Asset<SoundGroup>("sfx", ("_clips", new[] { AudioClip.Create("sfx", 1, 1, 1, false) }));
	/// <summary>
	/// Each call builds n distinct sprites, so a test can check by reference which index a view
	/// picked.
	/// </summary>
	public static Sprite[] Sprites(int n) => Enumerable.Range(0, n).Select(_ => new Sprite()).ToArray();
	/// <summary>
	/// Reads a private field by name through SceneBuilder and casts it, so asking for the wrong
	/// type throws at the cast.
	/// </summary>
	public static T F<T>(object o, string name) => (T)SceneBuilder.Get(o, name);
	public static void Set(object o, string name, object v) => SceneBuilder.Set(o, name, v);
	public static T Build<T>(Transform parent = null, int depth = 1) where T : Component => SceneBuilder.Build<T>(parent, depth);

	/// <summary>The claim page holding the column: four slots 200 apart, each with its item and image.</summary>
	static ShopRandomSwordCarousel BuildCarousel()
	{
		// The page starts inactive; the carousel is its child, so the carousel only becomes active
		// in the hierarchy once the claim page is shown.
		var page = new GameObject("ClaimPage", typeof(RectTransform));
		page.SetActive(false);
		var go = new GameObject("Carousel", typeof(RectTransform));
		// Kept inactive until its slots and fields are in place at the end of this method.
		go.SetActive(false);
		go.transform.SetParent(page.transform, false);
		var carousel = go.AddComponent<ShopRandomSwordCarousel>();
		for (int i = 0; i < 4; i++)
		{
			var slot = new GameObject("slot" + i, typeof(RectTransform), typeof(BroccoTreeSlotMachineItem));
			slot.transform.SetParent(go.transform, false);
			// Slot local y positions are -200, 0, 200 and 400 for i = 0 to 3.
			slot.transform.localPosition = new Vector3(0, 200 * i - 200, 0);
			new GameObject("image", typeof(RectTransform), typeof(RawImage)).transform.SetParent(slot.transform, false);
		}
		Set(carousel, "_ClaimPage", page);
		Set(carousel, "_claimButton", new GameObject("claim", typeof(RectTransform), typeof(Button)).GetComponent<Button>());
		Set(carousel, "_spinSounds", Sounds());
		Set(carousel, "_lockSounds", Sounds());
		go.SetActive(true);
		return carousel;
	}

	/// <summary>
	/// beforeInitialize is passed to TestGame.Start, so a test can edit the server's content before
	/// the host starts, as the ad-flag test does.
	/// </summary>
	public static ShopScene Open(Action<GameHost> beforeInitialize = null)
	{
		var host = TestGame.Start(beforeInitialize);
		var s = new ShopScene { Host = host };
		// Prefab templates sit under this inactive holder, so they stay out of the live scene
		// while the installer copies them.
		var prefabs = new GameObject("ShopPrefabs");
		prefabs.SetActive(false);
		s.View = Build<ShopMainView>();
		Set(s.View, "_swishSounds", Sounds());
		F<Component>(s.View, "_itemPrefab").transform.SetParent(prefabs.transform, false);
		// The buy page is moved into the overlay page group, so the view can open and close it as
		// an overlay page.
		F<Component>(s.View, "_buyItemPage").transform.SetParent(F<Component>(s.View, "_overlayPageGroup").transform, false);
		var scroll = F<ScrollRect>(s.View, "_swordScrollRect");
		// The scroll rect gets a fresh content transform; Swords reads the shop's sword entries
		// from its children.
		scroll.content = (RectTransform)new GameObject("content", typeof(RectTransform)).transform;
		scroll.content.SetParent(scroll.transform, false);
		s.Carousel = BuildCarousel();
		s.ClaimPage = F<GameObject>(s.Carousel, "_ClaimPage");
		var spray = Build<ShopSprayView>(prefabs.transform);
		Set(spray, "_spraySprites", Sprites(2));
		Set(spray, "_inkSprites", Sprites(2));
		var installer = Build<ShopAppInstaller>();
		Set(installer, "_mainView", s.View);
		Set(installer, "_shopSwordItem", Build<ShopSwordView>(prefabs.transform));
		Set(installer, "_shopSprayItem", spray);
		var randomSword = Build<ShopRandomSword>(prefabs.transform);
		// The countdown starts hidden; the free-sword tests treat its activation as the sign that
		// the cooldown began.
		F<CountDown>(randomSword, "_countDown").gameObject.SetActive(false);
		Set(installer, "_randomSword", randomSword);
		Set(installer, "_randomSwordCarousel", s.Carousel);
		s.App = host.InstallScene(installer, s.View.gameObject, s.ClaimPage);
		// The view is activated only after the installer has run, and one step then runs its first
		// frame.
		s.View.gameObject.SetActive(true);
		host.Step();
		return s;
	}

	public void Dispose() => Host.Dispose();
	public Transform Swords => F<ScrollRect>(View, "_swordScrollRect").content;
	/// <summary>
	/// Null when the ad entry was left out of the sword list.
	/// </summary>
	public ShopRandomSword Entry => Swords.GetComponentInChildren<ShopRandomSword>();
	/// <summary>
	/// Only direct children count, and Where(v =&gt; v) uses Unity's object truth test to drop
	/// children without a ShopItemView.
	/// </summary>
	public ShopItemView[] Items(Transform t) => t.Cast<Transform>().Select(c => c.GetComponent<ShopItemView>()).Where(v => v).ToArray();
	public ShopItemView[] Chests => Items(F<Transform>(View, "_chestScrollPanel"));
	public ItemPanel Panel => F<ItemPanel>(View, "_itemPanel");
	/// <summary>
	/// Defaults to the countdown's time label.
	/// </summary>
	public static string Text(Component c, string field = "_timeText") => F<TMP_Text>(c, field).text;
}

public class ShopTests
{
	/// <summary>
	/// Raises a click with an empty PointerEventData and returns the view so a call can be chained.
	/// </summary>
	static T Tap<T>(T view) where T : IPointerClickHandler { view.OnPointerClick(new PointerEventData()); return view; }

	[Fact]
	public void ShopBuild_ShowsTheAdEntry_TheShopSwords_AndThreeShopChests()
	{
		using (var shop = ShopScene.Open())
		{
			// The ad entry is the first child of the sword content, ahead of the three shop
			// swords.
			Assert.NotNull(shop.Swords.GetChild(0).GetComponent<ShopRandomSword>());
			var swords = shop.Items(shop.Swords);
			Assert.Equal(new[] { "Lava Sword", "Snow Sword", "Golden Sword" }, swords.Select(i => Text(i, "_nameText")));
			Assert.Equal(new[] { "100", "150", "900" }, swords.Select(i => Text(i, "_priceText")));
			Assert.NotNull(F<Transform>(swords[0], "_itemHolder").GetComponentInChildren<ShopSwordView>());
			// Sorted by name so the assertion does not depend on the order the chests were added.
			Assert.Equal(new[] { "Chest 1", "Chest 2", "Chest 3" }, shop.Chests.Select(i => Text(i, "_nameText")).OrderBy(n => n));
			Assert.All(shop.Chests, c => Assert.NotNull(c.GetComponentInChildren<ChestRewardView>()));
		}
	}

	[Fact]
	public void ShopBuild_WithoutExactlyFourAdSwords_WarnsAndLeavesTheEntryOut()
	{
		// History is cleared first so the warning checked below can only come from this scene's
		// build.
		Debug.History.Clear();
		// Clears the ad flag on the last sword row before the host starts, so fewer than four ad
		// swords remain for the carousel's four slots.
		using (var shop = ShopScene.Open(h => h.Server.Content("sword").Last["ad"] = false))
		{
			Assert.Contains("Warning: not enough swords with ad flag", Debug.History);
			Assert.Null(shop.Entry);
			Assert.Equal(3, shop.Items(shop.Swords).Length);
		}
	}

	[Fact]
	public void Buying_ConfirmedSpendsCreditsAndUnlocks_CancelBuysNothing_AServerRefusalFiresNoSignal()
	{
		using (var shop = ShopScene.Open())
		{
			// The stub server's player record, checked directly after each purchase.
			var server = shop.Host.Server.Player;
			var bought = new System.Collections.Generic.List<uint>();
			shop.Host.Resolve<BuySwordSignal>().Event += s => bought.Add(s.Id);
			shop.Host.Resolve<BuyChestSignal>().Event += c => bought.Add(c.Id);
			var page = F<Component>(shop.View, "_buyItemPage").gameObject;
			var confirm = F<Button>(shop.Panel, "_confirmButton");
			var swords = shop.Items(shop.Swords);

			// With the 500 starting credits seen in the free-credits test, the 900-credit Golden
			// Sword leaves the confirm button disabled.
			Tap(swords[2]);
			Assert.True(page.activeSelf);
			Assert.Equal(new[] { "Golden Sword", "900" }, new[] { Text(shop.Panel, "_itemText"), Text(shop.Panel, "_priceText") });
			Assert.False(confirm.interactable);
			Assert.NotNull(F<Transform>(shop.Panel, "_itemHolder").GetComponentInChildren<ShopSwordView>());
			// Passing false cancels: the page closes and nothing is bought.
			shop.Panel.ConfirmPurchase(false);
			Assert.False(page.activeSelf);

			Tap(swords[0]);
			Assert.True(confirm.interactable);
			shop.Panel.ConfirmPurchase(true);
			Assert.False(page.activeSelf);
			// The buy signal arrives only after the server answers, so the host is stepped until
			// it does.
			Assert.True(shop.Host.StepUntil(() => bought.Count == 1));
			Tap(shop.Chests.First(i => Text(i, "_nameText") == "Chest 2"));
			shop.Panel.ConfirmPurchase(true);
			Assert.True(shop.Host.StepUntil(() => bought.Count == 2));
			// Sprays are not in the shop lists, so one is built from the first
			// reward_collection_upgrade row with a clone of the item prefab and the spray factory.
			var spray = new RewardCollectionUpgrade(shop.Host.Server.Content("reward_collection_upgrade")[0].ToObject<RewardCollectionUpgradeVO>());
			var item = UnityEngine.Object.Instantiate(F<ShopItemView>(shop.View, "_itemPrefab"));
			item.SetItem(shop.View, shop.App.Resolve<ShopSprayView.Factory>().Create(spray).gameObject, spray);
			Tap(item);
			Assert.Equal("Blue Spray", Text(shop.Panel, "_itemText"));
			shop.Panel.ConfirmPurchase(true);
			// Waits until the local player state shows 150 credits, meaning the spray's server
			// reply has been applied.
			Assert.True(shop.Host.StepUntil(() => shop.Host.Resolve<Player>().PlayerState.credits == 150));
			// Only the sword and chest signals are subscribed, so the spray purchase adds nothing
			// here.
			Assert.Equal(new uint[] { 104, 802 }, bought);
			Assert.Contains(server.Swords, s => s.Id == 104);
			Assert.Equal(new uint[] { 802, 851 }, server.Chests.Concat(server.Sprays));
			Assert.Equal(150, server.Credits);

			// Credits drop to 50, below the Snow Sword's 150, so the server refuses and raises
			// BackendErrorSignal.
			bool error = false;
			shop.Host.Resolve<BackendErrorSignal>().Event += (e, t, r) => error = true;
			server.Credits = 50;
			Tap(swords[1]);
			shop.Panel.ConfirmPurchase(true);
			Assert.True(shop.Host.StepUntil(() => error));
			// The refused purchase fires no buy signal and sword 105 never reaches the server's
			// list.
			Assert.Equal(2, bought.Count);
			Assert.DoesNotContain(server.Swords, s => s.Id == 105);
		}
	}

	/// <summary>Lets the ad run, then claims; the ad sword of the slot that was on top.</summary>
	static uint WatchAdAndClaim(ShopScene shop)
	{
		// The entry's button is disabled while the ad runs.
		shop.Entry.OnFreeSwordClick();
		Assert.False(F<Button>(shop.Entry, "_button").interactable);
		Assert.True(shop.Host.StepUntil(() => shop.ClaimPage.activeSelf));
		// Ten frames let the carousel spin before the claim.
		shop.Host.Step(10);
		var slots = F<System.Collections.Generic.List<Transform>>(shop.Carousel, "_children");
		// The slot with the highest world y is taken as the top one.
		var top = slots.OrderByDescending(t => t.position.y).First();
		shop.Carousel.OnClaimSword();
		Assert.True(shop.Host.StepUntil(() => !shop.ClaimPage.activeSelf));
		// The slot index is used as an index into GetAdSwords, so this relies on slots and ad
		// swords sharing one order.
		return shop.Host.Resolve<SwordRepository>().GetAdSwords().ElementAt(slots.IndexOf(top)).Id;
	}

	[Fact]
	public void FreeSword_AfterTheAd_ClaimsTheTopSword_AndStartsTheDayCooldown()
	{
		using (var shop = ShopScene.Open())
		{
			var button = F<Button>(shop.Entry, "_button");
			var countDown = F<CountDown>(shop.Entry, "_countDown");
			var won = WatchAdAndClaim(shop);
			// The countdown appears only once the claim has been answered and the cooldown has
			// started.
			Assert.True(shop.Host.StepUntil(() => countDown.gameObject.activeSelf));
			Assert.Contains(shop.Host.Server.Player.Swords, s => s.Id == won);
			// The claimed slot snaps onto the line, the others onto the slot grid around it.
			var slots = F<System.Collections.Generic.List<Transform>>(shop.Carousel, "_children");
			// Within three decimal places the claimed sword's slot sits at local y 0.
			Assert.Equal(0f, slots[shop.Host.Resolve<SwordRepository>().GetAdSwords().Select(s => s.Id).ToList().IndexOf(won)].localPosition.y, 3);
			// Repeat(y + 1, 200) - 1 maps every multiple of 200 to about 0: y = -200 gives
			// Repeat(-199, 200) = 1, then 0; y = 199.95 gives 0.95, then -0.05, inside the ±0.1
			// range.
			Assert.All(slots, s => Assert.InRange(Mathf.Repeat(s.localPosition.y + 1f, 200f) - 1f, -0.1f, 0.1f));
			Assert.False(button.gameObject.activeSelf);
			// Cooldown 2 lasts 86400 seconds, shown as 24:00:00.
			Assert.Equal(86400, shop.Host.Resolve<CooldownController>().GetDuration(2));
			Assert.Equal("24:00:00", Text(countDown));
			// Moves engine time one second past the day, so the button returns and the countdown
			// hides.
			Engine.Step(86401f);
			Assert.True(button.gameObject.activeSelf && button.interactable);
			Assert.False(countDown.gameObject.activeSelf);
		}
	}

	[Fact]
	public void FreeSword_AFailedAdReenablesTheButton_AServerCooldownShowsItsTimeAndGrantsNothing()
	{
		using (var shop = ShopScene.Open())
		{
			shop.Entry.OnFreeSwordClick();
			// Invokes the ad callback with "ERROR" to play a failed ad.
			shop.Host.Main.GetComponent<FreeWheelController>().OnFreeWheelCallback.Invoke("ERROR");
			shop.Host.Step(10);
			Assert.True(F<Button>(shop.Entry, "_button").interactable);
			Assert.False(shop.ClaimPage.activeSelf);

			var countDown = F<CountDown>(shop.Entry, "_countDown");
			// The server's cooldown end lies 100 seconds ahead, so the claim is refused and the
			// countdown shows 00:01:40.
			shop.Host.Server.Player.CooldownEnds[2] = DateTime.UtcNow.AddSeconds(100);
			var won = WatchAdAndClaim(shop);
			Assert.True(shop.Host.StepUntil(() => countDown.gameObject.activeSelf));
			Assert.DoesNotContain(shop.Host.Server.Player.Swords, s => s.Id == won);
			Assert.Equal("00:01:40", Text(countDown));
			// Firing CooldownErrorSignal with (1, 5) leaves the displayed time unchanged.
			shop.Host.Resolve<CooldownErrorSignal.Trigger>().Fire(1, 5);
			Assert.Equal("00:01:40", Text(countDown));
		}
	}

	[Fact]
	public void FreeCredits_AfterTheAd_GrantsARoundedAmount_AndStartsTheHourCooldown()
	{
		using (var host = TestGame.Start())
		{
			// The sponsor-credits view is built on its own: countdown hidden, injected from the
			// host container, then activated and stepped once.
			var credits = Build<ShopSponsorCredits>();
			var countDown = F<CountDown>(credits, "_countDown");
			countDown.gameObject.SetActive(false);
			host.Container.InjectGameObject(credits.gameObject);
			credits.gameObject.SetActive(true);
			host.Step();
			credits.OnFreeGemsClick();
			Assert.True(host.StepUntil(() => countDown.gameObject.activeSelf));
			// Credits start at 500, so the difference is the granted amount, which must lie in
			// 150..250 and be a multiple of 5.
			var amount = host.Server.Player.Credits - 500;
			Assert.InRange(amount, 150, 250);
			Assert.Equal(0, amount % 5);
			Assert.Equal(host.Server.Player.Credits, host.Resolve<Player>().PlayerState.credits);
			// Cooldown 1 lasts 3600 seconds, shown as 01:00:00.
			Assert.Equal(3600, host.Resolve<CooldownController>().GetDuration(1));
			Assert.Equal("01:00:00", Text(countDown));
			Assert.False(F<Button>(credits, "_button").gameObject.activeSelf);
		}
	}

	[Fact]
	public void Tiles_ShowTheSwordOnItsTintedShield_AndTheSprayOfItsLevel()
	{
		using (var shop = ShopScene.Open())
		{
			var sword = shop.App.Resolve<ShopSwordView.Factory>().Create(shop.Host.Resolve<SwordRepository>().GetSwordById(104));
			Assert.Equal(new Color(0xC0 / 255f, 0x39 / 255f, 0x2B / 255f, 1f), F<Image>(sword, "_shieldImage").color);
			var image = F<RawImage>(sword, "_swordImage");
			// The sword texture loads over several frames, so the host is stepped until it is set.
			Assert.True(shop.Host.StepUntil(() => image.texture != null) && image.enabled);
			var vo = shop.Host.Server.Content("reward_collection_upgrade")[1].ToObject<RewardCollectionUpgradeVO>();
			var spray = shop.App.Resolve<ShopSprayView.Factory>().Create(new RewardCollectionUpgrade(vo));
			// For the second reward row, both the spray and the ink image take index 1 of their
			// sprite arrays.
			Assert.Same(F<Sprite[]>(spray, "_spraySprites")[1], F<Image>(spray, "_sprayImage").sprite);
			Assert.Same(F<Sprite[]>(spray, "_inkSprites")[1], F<Image>(spray, "_inkImage").sprite);
		}
	}

	[Fact]
	public void Room_TapsSpawnWobbles_PastSeventyTheRoomMovesBack_AndTheKillTriggerDestroysOne()
	{
		using (var host = TestGame.Start())
		{
			// Built with depth 2, which the playground, floor and spawner fields read below need.
			var room = Build<ShopCanvasController>(null, 2);
			var spawner = F<WobbleSpawner>(room, "_wobbleSpawner");
			var wobble = new GameObject("Wobble");
			wobble.transform.SetParent(new GameObject("prefabs").transform, false);
			// The wobble prefab's parent is inactive, and its body child carries the Wobble tag
			// and a collider.
			wobble.transform.parent.gameObject.SetActive(false);
			new GameObject("body", typeof(Collider)) { tag = "Wobble" }.transform.SetParent(wobble.transform, false);
			Set(spawner, "_wobblePrefabs", new[] { wobble });
			room.gameObject.SetActive(true);
			host.Step();
			var animator = F<Animator>(room, "_ralphioAnimator");
			Assert.Contains(Animator.StringToHash("IntroTrigger"), animator.triggers);
			// After 20.5 seconds of engine time the animator has also received the Wobble trigger.
			Engine.Step(20.5f);
			Assert.Contains(Animator.StringToHash("Wobble"), animator.triggers);

			var playground = F<Transform>(room, "_playground");
			var floor = F<GameObject>(room, "_playgroundFloor");
			var home = playground.localPosition;
			// Sixty-nine taps keep the floor; the 70th hides it with the playground still at home,
			// and the 71st moves it 40 units back along -forward.
			for (int i = 0; i < 69; i++) Tap(room);
			Assert.True(floor.activeSelf);
			Tap(room);
			Assert.False(floor.activeSelf);
			Assert.Equal(home, playground.localPosition);
			Tap(room);
			Assert.Equal(home - Vector3.forward * 40f, playground.localPosition);

			var body = F<Transform>(spawner, "_spawnPoint").GetChild(0).GetComponentInChildren<Collider>();
			// OnTriggerEnter is non-public, so it is invoked by reflection on a fresh kill trigger
			// with the first spawned wobble's collider.
			typeof(WobbleKillTrigger).GetMethod("OnTriggerEnter", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.Invoke(new GameObject("kill").AddComponent<WobbleKillTrigger>(), new object[] { body });
			// All 71 taps spawned a wobble, and the kill lowers WobbleCount only after the next
			// step.
			Assert.Equal(71, spawner.WobbleCount);
			host.Step();
			Assert.Equal(70, spawner.WobbleCount);
		}
	}
}
