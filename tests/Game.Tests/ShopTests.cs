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

/// <summary>The shop scene's objects, built as the host would, joined by the shop's own installer.</summary>
public sealed class ShopScene
{
	public ShopMainView View;
	public ShopRandomSwordCarousel Carousel;
	public GameObject ClaimPage;

	public static SoundGroup Sounds() => SceneBuilder.Asset<SoundGroup>("sfx", ("_clips", new[] { AudioClip.Create("sfx", 1, 1, 1, false) }));
	public static Sprite[] Sprites(int n) => Enumerable.Range(0, n).Select(_ => new Sprite()).ToArray();
	public static T Field<T>(object o, string name) => (T)SceneBuilder.Get(o, name);

	/// <summary>The claim page holding the column: four slots 200 apart, each with its item and image.</summary>
	public static ShopRandomSwordCarousel BuildCarousel(GameHost host)
	{
		var page = new GameObject("ClaimPage", typeof(RectTransform));
		page.SetActive(false);
		var go = new GameObject("Carousel", typeof(RectTransform));
		go.SetActive(false);
		go.transform.SetParent(page.transform, false);
		var carousel = go.AddComponent<ShopRandomSwordCarousel>();
		for (int i = 0; i < 4; i++)
		{
			var slot = new GameObject("slot" + i, typeof(RectTransform), typeof(BroccoTreeSlotMachineItem));
			slot.transform.SetParent(go.transform, false);
			slot.transform.localPosition = new Vector3(0, 200 * i - 200, 0);
			new GameObject("image", typeof(RectTransform), typeof(RawImage)).transform.SetParent(slot.transform, false);
		}
		SceneBuilder.Set(carousel, "_ClaimPage", page);
		SceneBuilder.Set(carousel, "_claimButton", new GameObject("claim", typeof(RectTransform), typeof(Button)).GetComponent<Button>());
		SceneBuilder.Set(carousel, "_spinSounds", Sounds());
		SceneBuilder.Set(carousel, "_lockSounds", Sounds());
		host.Container.InjectGameObject(page);
		go.SetActive(true);
		return carousel;
	}

	public static ShopScene Build(GameHost host)
	{
		var s = new ShopScene();
		SceneBuilder.Set(Field<ChestRewardView>(host.Main.GetComponent<AppInstaller>(), "_chestRewardPrefab"), "_levelSprites", Sprites(3));
		var prefabs = new GameObject("ShopPrefabs");
		prefabs.SetActive(false);
		s.View = SceneBuilder.Build<ShopMainView>();
		SceneBuilder.Set(s.View, "_swishSounds", Sounds());
		Field<Component>(s.View, "_itemPrefab").transform.SetParent(prefabs.transform, false);
		Field<Component>(s.View, "_buyItemPage").transform.SetParent(Field<Component>(s.View, "_overlayPageGroup").transform, false);
		var scroll = Field<ScrollRect>(s.View, "_swordScrollRect");
		scroll.content = (RectTransform)new GameObject("content", typeof(RectTransform)).transform;
		scroll.content.SetParent(scroll.transform, false);
		s.Carousel = BuildCarousel(host);
		s.ClaimPage = Field<GameObject>(s.Carousel, "_ClaimPage");
		var spray = SceneBuilder.Build<ShopSprayView>(prefabs.transform);
		SceneBuilder.Set(spray, "_spraySprites", Sprites(2));
		SceneBuilder.Set(spray, "_inkSprites", Sprites(2));
		var installer = SceneBuilder.Build<ShopAppInstaller>();
		SceneBuilder.Set(installer, "_mainView", s.View);
		SceneBuilder.Set(installer, "_shopSwordItem", SceneBuilder.Build<ShopSwordView>(prefabs.transform));
		SceneBuilder.Set(installer, "_shopSprayItem", spray);
		var randomSword = SceneBuilder.Build<ShopRandomSword>(prefabs.transform);
		Field<CountDown>(randomSword, "_countDown").gameObject.SetActive(false);
		SceneBuilder.Set(installer, "_randomSword", randomSword);
		SceneBuilder.Set(installer, "_randomSwordCarousel", s.Carousel);
		host.Container.Install(installer);
		host.Container.InjectGameObject(s.View.gameObject);
		s.View.gameObject.SetActive(true);
		host.Step();
		return s;
	}

	public Transform Swords => Field<ScrollRect>(View, "_swordScrollRect").content;
	public ShopItemView[] Items(Transform t) => t.Cast<Transform>().Select(c => c.GetComponent<ShopItemView>()).Where(v => v).ToArray();
	public ItemPanel Panel => Field<ItemPanel>(View, "_itemPanel");
	public string Text(Component c, string field) => Field<TMP_Text>(c, field).text;
}

public class ShopTests
{
	static T Tap<T>(T view) where T : IPointerClickHandler { view.OnPointerClick(new PointerEventData()); return view; }

	[Fact]
	public void ShopBuild_ShowsTheAdEntry_TheShopSwords_AndThreeShopChests()
	{
		using (var host = TestGame.Start())
		{
			var shop = ShopScene.Build(host);
			Assert.NotNull(shop.Swords.GetChild(0).GetComponent<ShopRandomSword>());
			var swords = shop.Items(shop.Swords);
			Assert.Equal(new[] { "Lava Sword", "Snow Sword", "Golden Sword" }, swords.Select(i => shop.Text(i, "_nameText")));
			Assert.Equal(new[] { "100", "150", "900" }, swords.Select(i => shop.Text(i, "_priceText")));
			Assert.NotNull(ShopScene.Field<Transform>(swords[0], "_itemHolder").GetComponentInChildren<ShopSwordView>());
			var chests = shop.Items(ShopScene.Field<Transform>(shop.View, "_chestScrollPanel"));
			Assert.Equal(new[] { "Chest 1", "Chest 2", "Chest 3" }, chests.Select(i => shop.Text(i, "_nameText")).OrderBy(n => n));
			Assert.All(chests, c => Assert.NotNull(c.GetComponentInChildren<ChestRewardView>()));
		}
	}

	[Fact]
	public void ShopBuild_WithoutExactlyFourAdSwords_WarnsAndLeavesTheEntryOut()
	{
		using (var host = TestGame.Start(h => h.Server.Content("sword").Last["ad"] = false))
		{
			Debug.History.Clear();
			var shop = ShopScene.Build(host);
			Assert.Contains("Warning: not enough swords with ad flag", Debug.History);
			Assert.Null(shop.Swords.GetComponentInChildren<ShopRandomSword>());
			Assert.Equal(3, shop.Items(shop.Swords).Length);
		}
	}

	[Fact]
	public void Buying_ASwordChestOrSpray_ConfirmedSpendsCreditsAndUnlocks_CancelBuysNothing()
	{
		using (var host = TestGame.Start())
		{
			var shop = ShopScene.Build(host);
			Sword boughtSword = null;
			RewardCollection boughtChest = null;
			host.Resolve<BuySwordSignal>().Event += s => boughtSword = s;
			host.Resolve<BuyChestSignal>().Event += c => boughtChest = c;
			var page = ShopScene.Field<Component>(shop.View, "_buyItemPage").gameObject;
			var confirm = ShopScene.Field<Button>(shop.Panel, "_confirmButton");
			var swords = shop.Items(shop.Swords);

			Tap(swords[2]);
			Assert.True(page.activeSelf);
			Assert.Equal("Golden Sword", shop.Text(shop.Panel, "_itemText"));
			Assert.Equal("900", shop.Text(shop.Panel, "_priceText"));
			Assert.False(confirm.interactable);
			Assert.NotNull(ShopScene.Field<Transform>(shop.Panel, "_itemHolder").GetComponentInChildren<ShopSwordView>());
			shop.Panel.ConfirmPurchase(false);
			Assert.False(page.activeSelf);
			Assert.Empty(host.Server.Commands.Where(c => c.Name.StartsWith("buy")));

			Tap(swords[0]);
			Assert.True(confirm.interactable);
			shop.Panel.ConfirmPurchase(true);
			Assert.False(page.activeSelf);
			Assert.Equal(104u, boughtSword.Id);
			Assert.Contains(host.Server.Player.Swords, s => s.Id == 104);
			Assert.Equal(400, host.Resolve<Player>().PlayerState.credits);

			var chest = shop.Items(ShopScene.Field<Transform>(shop.View, "_chestScrollPanel")).First(i => shop.Text(i, "_nameText") == "Chest 2");
			Tap(chest);
			shop.Panel.ConfirmPurchase(true);
			Assert.Equal(802u, boughtChest.Id);
			Assert.Contains(802u, host.Server.Player.Chests);

			var spray = new RewardCollectionUpgrade(host.Server.Content("reward_collection_upgrade")[0].ToObject<RewardCollectionUpgradeVO>());
			var item = UnityEngine.Object.Instantiate(ShopScene.Field<ShopItemView>(shop.View, "_itemPrefab"));
			item.SetItem(shop.View, host.Resolve<ShopSprayView.Factory>().Create(spray).gameObject, spray);
			Tap(item);
			Assert.Equal("Blue Spray", shop.Text(shop.Panel, "_itemText"));
			shop.Panel.ConfirmPurchase(true);
			Assert.Contains(851u, host.Server.Player.Sprays);
			Assert.Equal(150, host.Server.Player.Credits);
			Assert.Equal(150, host.Resolve<Player>().PlayerState.credits);
		}
	}

	[Fact]
	public void Buying_RefusedByTheServer_FiresNoBuySignal()
	{
		using (var host = TestGame.Start())
		{
			var shop = ShopScene.Build(host);
			bool bought = false, error = false;
			host.Resolve<BuySwordSignal>().Event += s => bought = true;
			host.Resolve<BackendErrorSignal>().Event += (e, t, r) => error = true;
			host.Server.Player.Credits = 50;
			Tap(shop.Items(shop.Swords)[0]);
			shop.Panel.ConfirmPurchase(true);
			Assert.True(error);
			Assert.False(bought);
			Assert.DoesNotContain(host.Server.Player.Swords, s => s.Id == 104);
		}
	}

	/// <summary>Taps the free-sword entry, lets the ad run, claims; the claimed slot's ad sword.</summary>
	static uint WatchAdAndClaim(GameHost host, ShopScene shop, ShopRandomSword entry)
	{
		entry.OnFreeSwordClick();
		Assert.False(ShopScene.Field<Button>(entry, "_button").interactable);
		Assert.True(host.StepUntil(() => shop.ClaimPage.activeSelf));
		host.Step(10);
		var slots = ShopScene.Field<System.Collections.Generic.List<Transform>>(shop.Carousel, "_children");
		var top = slots.OrderByDescending(t => t.position.y).First();
		shop.Carousel.OnClaimSword();
		Assert.True(host.StepUntil(() => !shop.ClaimPage.activeSelf));
		return host.Resolve<SwordRepository>().GetAdSwords().ElementAt(slots.IndexOf(top)).Id;
	}

	[Fact]
	public void FreeSword_AfterTheAd_ClaimsTheTopSword_AndStartsTheDayCooldown()
	{
		using (var host = TestGame.Start())
		{
			var shop = ShopScene.Build(host);
			var entry = shop.Swords.GetComponentInChildren<ShopRandomSword>();
			var button = ShopScene.Field<Button>(entry, "_button");
			var countDown = ShopScene.Field<CountDown>(entry, "_countDown");
			var won = WatchAdAndClaim(host, shop, entry);
			Assert.Contains(host.Server.Player.Swords, s => s.Id == won);
			Assert.False(button.gameObject.activeSelf);
			Assert.Equal(86400, host.Resolve<CooldownController>().GetDuration(2));
			Assert.True(countDown.gameObject.activeSelf);
			Assert.Equal("24:00:00", shop.Text(countDown, "_timeText"));
			Engine.Step(86401f);
			Assert.True(button.gameObject.activeSelf && button.interactable);
			Assert.False(countDown.gameObject.activeSelf);
		}
	}

	[Fact]
	public void FreeSword_RefusedWhileTheServerCoolsDown_ShowsTheServersTime_AndGrantsNothing()
	{
		using (var host = TestGame.Start())
		{
			var shop = ShopScene.Build(host);
			var entry = shop.Swords.GetComponentInChildren<ShopRandomSword>();
			var countDown = ShopScene.Field<CountDown>(entry, "_countDown");
			host.Server.Player.CooldownEnds[2] = DateTime.UtcNow.AddSeconds(100);
			var won = WatchAdAndClaim(host, shop, entry);
			Assert.DoesNotContain(host.Server.Player.Swords, s => s.Id == won);
			Assert.True(countDown.gameObject.activeSelf);
			Assert.Equal("00:01:40", shop.Text(countDown, "_timeText"));
			host.Resolve<CooldownErrorSignal.Trigger>().Fire(1, 5);
			Assert.Equal("00:01:40", shop.Text(countDown, "_timeText"));
		}
	}

	[Fact]
	public void FreeSword_AFailedAd_ReenablesTheButton()
	{
		using (var host = TestGame.Start())
		{
			var entry = ShopScene.Build(host).Swords.GetComponentInChildren<ShopRandomSword>();
			entry.OnFreeSwordClick();
			host.Main.GetComponent<FreeWheelController>().OnFreeWheelCallback.Invoke("ERROR");
			host.Step(10);
			Assert.True(ShopScene.Field<Button>(entry, "_button").interactable);
			Assert.False(ShopScene.Field<GameObject>(ShopScene.Field<ShopRandomSwordCarousel>(entry, "_carousel"), "_ClaimPage").activeSelf);
		}
	}

	[Fact]
	public void FreeCredits_AfterTheAd_GrantsARoundedAmount_AndStartsTheHourCooldown()
	{
		using (var host = TestGame.Start())
		{
			var credits = SceneBuilder.Build<ShopSponsorCredits>();
			var countDown = ShopScene.Field<CountDown>(credits, "_countDown");
			countDown.gameObject.SetActive(false);
			host.Container.InjectGameObject(credits.gameObject);
			credits.gameObject.SetActive(true);
			host.Step();
			credits.OnFreeGemsClick();
			Assert.True(host.StepUntil(() => countDown.gameObject.activeSelf));
			var amount = host.Server.Player.Credits - 500;
			Assert.InRange(amount, 150, 250);
			Assert.Equal(0, amount % 5);
			Assert.Equal(host.Server.Player.Credits, host.Resolve<Player>().PlayerState.credits);
			Assert.Equal(3600, host.Resolve<CooldownController>().GetDuration(1));
			Assert.Equal("01:00:00", ShopScene.Field<TMP_Text>(countDown, "_timeText").text);
			Assert.False(ShopScene.Field<Button>(credits, "_button").gameObject.activeSelf);
		}
	}

	[Fact]
	public void Tiles_ShowTheSwordOnItsTintedShield_AndTheSprayOfItsLevel()
	{
		using (var host = TestGame.Start())
		{
			var shop = ShopScene.Build(host);
			var sword = host.Resolve<ShopSwordView.Factory>().Create(host.Resolve<SwordRepository>().GetSwordById(104));
			Assert.Equal(new Color(0xC0 / 255f, 0x39 / 255f, 0x2B / 255f, 1f), ShopScene.Field<Image>(sword, "_shieldImage").color);
			var image = ShopScene.Field<RawImage>(sword, "_swordImage");
			Assert.True(host.StepUntil(() => image.texture != null));
			Assert.True(image.enabled);
			var vo = host.Server.Content("reward_collection_upgrade")[1].ToObject<RewardCollectionUpgradeVO>();
			var spray = host.Resolve<ShopSprayView.Factory>().Create(new RewardCollectionUpgrade(vo));
			Assert.Same(ShopScene.Field<Sprite[]>(spray, "_spraySprites")[1], ShopScene.Field<Image>(spray, "_sprayImage").sprite);
			Assert.Same(ShopScene.Field<Sprite[]>(spray, "_inkSprites")[1], ShopScene.Field<Image>(spray, "_inkImage").sprite);
		}
	}

	[Fact]
	public void Room_TapsSpawnWobbles_PastSeventyTheRoomMovesBack_AndTheKillTriggerDestroysOne()
	{
		using (var host = TestGame.Start())
		{
			var room = SceneBuilder.Build<ShopCanvasController>(null, 2);
			var spawner = ShopScene.Field<WobbleSpawner>(room, "_wobbleSpawner");
			var wobble = new GameObject("Wobble");
			wobble.transform.SetParent(new GameObject("prefabs").transform, false);
			wobble.transform.parent.gameObject.SetActive(false);
			new GameObject("body", typeof(Collider)) { tag = "Wobble" }.transform.SetParent(wobble.transform, false);
			SceneBuilder.Set(spawner, "_wobblePrefabs", new[] { wobble });
			room.gameObject.SetActive(true);
			host.Step();
			var animator = ShopScene.Field<Animator>(room, "_ralphioAnimator");
			Assert.Contains(Animator.StringToHash("IntroTrigger"), animator.triggers);
			Engine.Step(20.5f);
			host.Step();
			Assert.Contains(Animator.StringToHash("Wobble"), animator.triggers);

			var playground = ShopScene.Field<Transform>(room, "_playground");
			var floor = ShopScene.Field<GameObject>(room, "_playgroundFloor");
			var home = playground.localPosition;
			for (int i = 0; i < 69; i++) Tap(room);
			Assert.True(floor.activeSelf);
			Tap(room);
			Assert.False(floor.activeSelf);
			Assert.Equal(home, playground.localPosition);
			Tap(room);
			Assert.Equal(71, spawner.WobbleCount);
			Assert.Equal(home - Vector3.forward * 40f, playground.localPosition);

			var trigger = new GameObject("kill").AddComponent<WobbleKillTrigger>();
			var body = ShopScene.Field<Transform>(spawner, "_spawnPoint").GetChild(0).GetComponentInChildren<Collider>();
			typeof(WobbleKillTrigger).GetMethod("OnTriggerEnter", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(trigger, new object[] { body });
			host.Step();
			Assert.Equal(70, spawner.WobbleCount);
		}
	}
}
