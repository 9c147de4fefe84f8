using System;
using System.Collections.Generic;
using CalvaVan.UI;
using CalvaVan.Utils;
using EnhancedUI.EnhancedScroller;
using GalnoRex.Content;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UtilityTests : IDisposable
{
	public UtilityTests() { Engine.Reset(); }
	public void Dispose() { Engine.Reset(); }

	static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Engine.Step(); }

	static T Live<T>(T component) where T : Component
	{
		component.gameObject.SetActive(true);
		return component;
	}

	static GameObject Prefab(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	class Item : IContentItem { public uint Id { get; set; } public bool Locked => false; }

	class Cells : IEnhancedScrollerDelegate
	{
		public IContentItem[] Items;
		public int Made;
		public int GetNumberOfCells(EnhancedScroller s) => Items.Length;
		public float GetCellViewSize(EnhancedScroller s, int i) => 10;
		public EnhancedScrollerCellView GetCellView(EnhancedScroller s, int i, int c) =>
			s.GetRecycledOrNew(Items[i], () => { Made++; return new GameObject("Cell").AddComponent<EnhancedScrollerCellView>(); });
	}

	[Fact]
	public void ObjectPool_SpawnsReusesAndGrows_DespawnsOnceOrLater_AndRecyclesParticles()
	{
		var coin = Prefab("Coin");
		var spark = new GameObject("Spark"); // active, as a prefab asset is: the pool finds particles only on active objects
		var particles = spark.AddComponent<ParticleSystem>();
		particles.duration = 1f; particles.startLifetime = 0.5f; particles.startDelay = 0.25f;
		var pool = SceneBuilder.Build<ObjectPool>();
		pool.Pools.Add(new Pool { Prefab = coin, PreloadAmount = 1 });
		pool.Pools.Add(new Pool { Prefab = spark, IsParticleSystem = true, IsRecyclingParticles = true });
		Live(pool);

		var first = ObjectPool.Spawn("Coin", new Vector3(1, 2, 3));
		Assert.True(first.activeSelf);
		Assert.Null(first.transform.parent);
		Assert.Equal("Coin", first.name);
		Assert.True(new Vector3(1, 2, 3) == first.transform.position);
		var second = ObjectPool.Spawn(coin);
		Assert.NotSame(first, second);

		ObjectPool.Despawn(first);
		ObjectPool.Despawn(first);
		Assert.False(first.activeSelf);
		Assert.Same(pool.transform, first.transform.parent);
		Assert.Same(first, ObjectPool.Spawn("Coin"));
		Assert.NotSame(first, ObjectPool.Spawn("Coin"));

		ObjectPool.Despawn(second, 0.5f);
		var sparkCopy = ObjectPool.Spawn("Spark");
		Step(25);
		Assert.True(second.activeSelf);
		Step(10);
		Assert.False(second.activeSelf);
		Assert.True(sparkCopy.activeSelf);
		Step(12);
		Assert.False(sparkCopy.activeSelf);

		Assert.Null(ObjectPool.Spawn("Nope"));
		Assert.Contains("Error: Nope does not exist inside the objectpool", Debug.History);
		var stray = new GameObject("Stray");
		ObjectPool.Despawn(stray);
		Step();
		Assert.True(stray == null);
	}

	[Fact]
	public void ObjectPool_GrowsPastAnEmptySlot_ASharedName_AndAPoolAddedAtRuntime()
	{
		var twin = Prefab("Gem");
		var pool = SceneBuilder.Build<ObjectPool>();
		pool.Pools.Add(new Pool());
		pool.Pools.Add(new Pool { Prefab = Prefab("Gem"), PreloadAmount = 1 });
		pool.Pools.Add(new Pool { Prefab = twin, PreloadAmount = 1 });
		Live(pool);
		Assert.NotSame(ObjectPool.Spawn(twin), ObjectPool.Spawn(twin));

		var coin = Prefab("Coin");
		ObjectPool.ObjectToPool(coin, 1);
		ObjectPool.Spawn(coin);
		Assert.Equal("Coin", ObjectPool.Spawn(coin).name);
	}

	[Fact]
	public void Helpers_LinesStacksVectorsAndRecycledCells_WorkAsTheirCommentsState()
	{
		Assert.Equal(new Vector2(1, 1), LineUtils.LineIntersectionPoint(Vector2.zero, new Vector2(2, 2), new Vector2(0, 2), new Vector2(2, 0)));
		var parallel = Assert.Throws<Exception>(() => LineUtils.LineIntersectionPoint(Vector2.zero, new Vector2(1, 1), new Vector2(0, 1), new Vector2(1, 2)));
		Assert.Equal("Lines are parallel", parallel.Message);
		Assert.True(LineUtils.LineLineIntersection(out var hit, Vector3.zero, new Vector3(2, 2, 0), new Vector3(0, 2, 0), new Vector3(2, -2, 0)));
		Assert.True(new Vector3(1, 1, 0) == hit);
		Assert.False(LineUtils.LineLineIntersection(out hit, Vector3.zero, new Vector3(0.01f, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 0.01f, 0)));

		var stack = new Stack<int>(new[] { 1, 2, 3, 4 });
		Assert.Equal(2, stack.PopUntil(x => x == 2));
		Assert.Equal(new[] { 1 }, stack);
		Assert.Equal(1, stack.PopUntil(x => x == 9));
		Assert.Empty(stack);

		Assert.Equal(5f, new Vector2(2, 4).Progress(1.5f));
		Assert.Equal(new Vector2(3, 6), new Vector2(2, 4).Progress(new Vector2(4, 8), 0.5f));

		var scroller = Live(SceneBuilder.Build<EnhancedScroller>());
		var cells = new Cells { Items = new IContentItem[] { new Item { Id = 7 }, new Item { Id = 9 } } };
		scroller.Delegate = cells;
		scroller.ReloadData();
		var built = new List<EnhancedScrollerCellView>(scroller.ActiveCellViews);
		Assert.Equal(new[] { "7", "9" }, built.ConvertAll(c => c.cellIdentifier));
		Array.Reverse(cells.Items);
		scroller.ReloadData();
		Assert.Equal(2, cells.Made);
		Assert.Equal(new[] { built[1], built[0] }, scroller.ActiveCellViews);
	}

	[Fact]
	public void Swipe_FastFarOrQuarterScreenDrags_RaiseTheirDirection_ThePreviewReturns_AndTheButtonWaits()
	{
		var swipe = SceneBuilder.Build<SwipeDetection>();
		var preview = swipe._previewTransform;
		preview.anchoredPosition = new Vector2(5, 5);
		var button = (Button)SceneBuilder.Get(swipe, "_button");
		var seen = new List<MoveDirection>();
		int lefts = 0, rights = 0, clicks = 0;
		swipe.OnSwipe.AddListener(seen.Add);
		swipe.OnSwipeLeft.AddListener(() => lefts++);
		swipe.OnSwipeRight.AddListener(() => rights++);
		swipe.OnClick.AddListener(() => clicks++);
		Live(swipe);
		Step();
		Assert.Same(swipe.OnClick, button.onClick);

		void Drag(float dx, float dy, int frames)
		{
			var e = new PointerEventData { pressPosition = new Vector2(500, 500), delta = new Vector2(dx, dy), position = new Vector2(500 + dx, 500 + dy) };
			swipe.OnInitializePotentialDrag(e);
			swipe.OnDrag(e);
			Assert.False(button.interactable);
			Assert.Equal(new Vector2(5 + dx, 5 + dy), preview.anchoredPosition);
			Step(frames);
			swipe.OnEndDrag(e);
			Assert.True(button.interactable);
			Step(15);
			Assert.Equal(new Vector2(5, 5), preview.anchoredPosition);
		}
		Drag(250, 0, 5);      // fast and past 1.2 cm (198 px at 420 dpi)
		Drag(250, 0, 60);     // slow, short of a quarter screen (270 px)
		Drag(-300, 0, 60);    // slow, past a quarter screen
		Drag(150, -150, 5);   // a tie goes vertical
		Assert.Equal(new[] { MoveDirection.Right, MoveDirection.Left, MoveDirection.Down }, seen);
		Assert.Equal(1, lefts);
		Assert.Equal(1, rights);

		swipe.SwipeEnabled = false;
		var still = new PointerEventData { pressPosition = Vector2.zero, position = new Vector2(400, 0) };
		swipe.OnInitializePotentialDrag(still);
		swipe.OnDrag(still);
		swipe.OnEndDrag(still);
		Assert.Equal(3, seen.Count);
		button.OnPointerClick(new PointerEventData());
		Assert.Equal(1, clicks);
	}

	[Fact]
	public void Fields_ToggleTheirWidth_AndTheSearchFieldWidensToTheLeftAndClearsOnDeselect()
	{
		var field = SceneBuilder.Build<ExpandingField>();
		SceneBuilder.Set(field, "_minwidth", 100f);
		var rect = (RectTransform)field.transform;
		rect.sizeDelta = new Vector2(400, 80);
		Live(field);
		Step();
		Assert.Equal(new Vector2(100, 80), rect.sizeDelta);
		field.OnPointerClick(new PointerEventData());
		Step(35);
		Assert.Equal(new Vector2(400, 80), rect.sizeDelta);
		field.OnDeselect(new BaseEventData());
		Step(35);
		Assert.Equal(new Vector2(100, 80), rect.sizeDelta);
		((TMP_InputField)SceneBuilder.Get(field, "_textInputField")).text = "sword";
		field.OnPointerClick(new PointerEventData());
		Step(35);
		Assert.Equal(new Vector2(100, 80), rect.sizeDelta);

		var search = SceneBuilder.Build<ExpandingSearchField>();
		var box = (RectTransform)search.transform;
		box.anchorMin = box.anchorMax = Vector2.one;
		box.sizeDelta = new Vector2(-80, 60);
		box.anchoredPosition = new Vector2(-40, 10);
		var input = (TMP_InputField)SceneBuilder.Get(search, "_inputField");
		Live(search);
		search.OnSelect(new BaseEventData());
		Step(35);
		Assert.Equal(new Vector2(80, 60), box.sizeDelta);
		Assert.Equal(new Vector2(0, 1), box.anchorMin);
		Assert.Equal(Vector2.one, box.anchorMax);
		Assert.Equal(new Vector2(0, 10), box.anchoredPosition);
		input.text = "sword";
		search.OnDeselect(new BaseEventData());
		Assert.Equal("", input.text);
		Step(35);
		Assert.Equal(new Vector2(-80, 60), box.sizeDelta);
		Assert.Equal(Vector2.one, box.anchorMin);
		Assert.Equal(new Vector2(-40, 10), box.anchoredPosition);
	}

	[Fact]
	public void SmallBehaviours_ScaleZoomStopDestroyAndSwapSprites()
	{
		var pulse = SceneBuilder.Build<LocalScaleOscilator>();
		SceneBuilder.Set(pulse, "_scaleCurve", AnimationCurve.Linear(0, 0, 100, 100));
		Live(pulse);
		Step(30);
		Assert.Equal(new Vector3(Time.time, Time.time, 1f), pulse.transform.localScale);

		var zoom = SceneBuilder.Build<ScrollSpeedZoom>();
		var scroll = zoom.GetComponent<ScrollRect>();
		SceneBuilder.Set(zoom, "_zoomCurve", AnimationCurve.Linear(0, 1, 1000, 0.5f));
		var content = (RectTransform)SceneBuilder.Get(zoom, "_scaleContent");
		Live(zoom);
		scroll.velocity = new Vector2(0, 500);
		scroll.onValueChanged.Invoke(Vector2.zero);
		Assert.Equal(new Vector3(0.75f, 0.75f, 1f), content.localScale);
		zoom.enabled = false;
		scroll.velocity = Vector2.zero;
		scroll.onValueChanged.Invoke(Vector2.zero);
		Assert.Equal(new Vector3(0.75f, 0.75f, 1f), content.localScale);

		var stopper = Live(SceneBuilder.Build<ParticleStopper>());
		var once = Live(SceneBuilder.Build<DestroyAfterStart>());
		Step();
		Assert.True(stopper == null);
		Assert.False(once == null);
		Step();
		Assert.True(once == null);

		var toggle = SceneBuilder.Build<SpriteSwapToggle>();
		var image = toggle.GetComponent<Image>();
		Sprite off = new Sprite(), on = new Sprite();
		SceneBuilder.Set(toggle, "_defaultSprite", off);
		SceneBuilder.Set(toggle, "_selectedSprite", on);
		Live(toggle);
		toggle.IsToggledOn = true;
		Assert.Same(on, image.sprite);
		Assert.True(toggle.IsToggledOn);
		toggle.IsToggledOn = false;
		Assert.Same(off, image.sprite);
		Assert.False(toggle.IsToggledOn);
	}
}
