using System;
using System.Collections.Generic;
using System.Reflection;
using CalvaVan.SeldeTra.SwordCollectionApp;
using Common;
using Common.Download;
using GalnoRex;
using GalnoRex.Content;
using SeldeTra;
using SeldeTra.DailyRewardApp;
using SeldeTra.History;
using SeldeTra.RewardsApp.RewardViews;
using SeldeTra.TrophiesApp;
using SeldeTra.TrophiesApp.Installers;
using SeldeTra.Tutorial;
using Stubs.Server;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Does Unity's part for one run of the game: the game server's stand-in on 127.0.0.1, the
/// settings assets, the Main scene's service objects with blank placeholders, the project's
/// installers in one container, and the frames.
/// </summary>
public sealed class GameHost : IDisposable
{
	public const string MainScene = "Main", OverlayScene = "HomeOverlay", CharacterMessageScene = "CharacterMessage";
	public const string LoginScene = "Login", UpdateRequiredScene = "UpdateRequired";

	public GameServer Server { get; }
	public DiContainer Container { get; } = new DiContainer();
	public AppSettings AppSettings { get; }
	public BackendSettings BackendSettings { get; }
	public AllSeldeTra AllApps { get; }
	/// <summary>The apps by their AllSeldeTra name (LaunchApp, ShopApp, ...); each app's scene has the same name.</summary>
	public Dictionary<string, SeldeTraettings> Apps { get; } = new Dictionary<string, SeldeTraettings>();
	public GameObject Main { get; private set; }

	static GameHost()
	{
		RSG.Promise.UnhandledException += (sender, e) => Debug.LogException(e.Exception);
		// The game's animator controller: MessageDisplay's Hide trigger leads to the Hidden state.
		Animator.TriggerStates["Hide"] = "Hidden";
	}

	public GameHost(GameServer server = null, int appVersion = 1)
	{
		Engine.Reset();
		if (server == null)
		{
			server = new GameServer(GameServer.FreePort());
			server.Start();
		}
		Server = server;
		var fields = new List<(string, object)>();
		foreach (var name in new[] { "LaunchApp", "ForHireApp", "SwordCollectionApp", "ContactsApp", "DailyRewardApp", "EpisodeListenerApp", "VideosApp", "MapsApp", "ShopApp", "TrophiesApp", "CommunityChallengeApp" })
		{
			Apps[name] = SceneBuilder.Asset<SeldeTraettings>(name, ("_label", "app_label_" + name.Substring(0, name.Length - 3).ToLower()), ("_appScene", name), ("_showOverlay", name != "LaunchApp"));
			fields.Add(("_" + char.ToLower(name[0]) + name.Substring(1), Apps[name]));
		}
		AllApps = SceneBuilder.Asset<AllSeldeTra>("AllSeldeTra", fields.ToArray());
		AppSettings = SceneBuilder.Asset<AppSettings>("AppSettings", ("_startApp", Apps["LaunchApp"]), ("_dailyRewardApp", Apps["DailyRewardApp"]),
			("_overlayScene", OverlayScene), ("_characterMessageScene", CharacterMessageScene), ("_suspendRefreshThreshold", 600f), ("_version", "1.0"));
		BackendSettings = SceneBuilder.Asset<BackendSettings>("BackendSettings", ("_baseUrl", Server.BaseUrl), ("_appVersion", appVersion),
			("_crashReportingId", "local"), ("_updateRequiredScene", UpdateRequiredScene), ("_loginScene", LoginScene));
	}

	/// <summary>
	/// Builds the Main scene's objects, installs and initializes; the game then boots over the next
	/// frames. beforeInitialize runs once the container is built, before AppController starts.
	/// </summary>
	public void Boot(Action beforeInitialize = null)
	{
		Main = new GameObject(MainScene);
		Main.SetActive(false);
		UnityEngine.Object.DontDestroyOnLoad(Main);
		var installer = Main.AddComponent<AppInstaller>();
		Main.AddComponent<AppPauseRelay>();
		Main.AddComponent<FreeWheelController>();
		SceneBuilder.Set(installer, "_appSettings", AppSettings);
		SceneBuilder.Set(installer, "_backendSettings", BackendSettings);
		SceneBuilder.Set(installer, "_allApps", AllApps);
		SceneBuilder.Set(installer, "_coroutineProvider", Main.AddComponent<CoroutineProvider>());
		SceneBuilder.Set(installer, "_adController", Main.AddComponent<AdController>());
		SceneBuilder.Set(installer, "_soundManager", SceneBuilder.Build<SoundManager>(Main.transform));
		var notifications = SceneBuilder.Build<NotificationController>(Main.transform);
		SceneBuilder.Set(installer, "_notificationController", notifications);
		SceneBuilder.Set(installer, "_dailyRewardRewardFactory", BuildRewardFactory());
		SceneBuilder.Set(SceneBuilder.Build<TrophyMessageShower>(Main.transform, 0), "_notificationController", notifications);
		// Prefabs stay inactive, as the factories clone them.
		var prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		UnityEngine.Object.DontDestroyOnLoad(prefabs);
		SceneBuilder.Set(installer, "_chestRewardPrefab", SceneBuilder.Set(SceneBuilder.Build<ChestRewardView>(prefabs.transform), "_levelSprites", new Sprite[3]));
		foreach (Transform child in Main.transform) child.gameObject.SetActive(true);

		Container.Install(installer);
		Container.Install(SceneBuilder.Asset<HistoryInstaller>("HistoryInstaller", ("_contactAppSettings", Apps["ContactsApp"]),
			("_mapAppSettings", Apps["MapsApp"]), ("_swordsAppSettings", Apps["SwordCollectionApp"])));
		Container.Install(ScriptableObject.CreateInstance<TutorialGlobalInstaller>());
		Container.Install(ScriptableObject.CreateInstance<TrophyGlobalInstaller>());
		Container.Install(ScriptableObject.CreateInstance<SwordCollectionGlobalInstaller>());
		Container.InjectGameObject(Main);
		Container.ResolveRoots();
		Main.SetActive(true);
		if (beforeInitialize != null) beforeInitialize();
		Container.Initialize();
	}

	// The reward factory with a blank reward prefab (an amount text and an image) for every content type.
	DailyRewardRewardFactory BuildRewardFactory()
	{
		var factory = SceneBuilder.Build<DailyRewardRewardFactory>(Main.transform);
		var entryType = typeof(DailyRewardRewardFactory).GetNestedType("RewardPrefab", BindingFlags.NonPublic);
		var types = (ContentType[])Enum.GetValues(typeof(ContentType));
		var entries = Array.CreateInstance(entryType, types.Length);
		for (int i = 0; i < types.Length; i++)
		{
			var prefab = new GameObject(types[i] + "Reward", typeof(RectTransform));
			prefab.transform.SetParent(factory.transform, false);
			new GameObject("Amount").AddComponent<TextMeshProUGUI>().transform.SetParent(prefab.transform, false);
			new GameObject("Image").AddComponent<RawImage>().transform.SetParent(prefab.transform, false);
			var entry = Activator.CreateInstance(entryType, true);
			SceneBuilder.Set(entry, "ContentType", types[i]);
			SceneBuilder.Set(entry, "Prefab", prefab);
			entries.SetValue(entry, i);
		}
		return SceneBuilder.Set(factory, "_rewardPrefabs", entries);
	}

	/// <summary>
	/// Zenject's scene context for a scene the host builds: the scene's installer in a container of its
	/// own under the game's, the scene's objects injected from it; the container is dropped when the
	/// installer's scene unloads.
	/// </summary>
	public DiContainer InstallScene(MonoInstaller installer, params GameObject[] roots)
	{
		var scene = installer.gameObject.scene;
		var container = new DiContainer(Container);
		container.Install(installer);
		foreach (var root in roots) container.InjectGameObject(root);
		container.ResolveRoots();
		container.Initialize();
		UnityAction<Scene> unloaded = null;
		unloaded = s =>
		{
			if (!s.Equals(scene)) return;
			SceneManager.sceneUnloaded -= unloaded;
			container.Dispose();
		};
		SceneManager.sceneUnloaded += unloaded;
		return container;
	}

	/// <summary>
	/// Steps frames until done holds; false if it still does not after maxFrames frames and the real
	/// time they last in Unity at 60 fps. Each frame waited gives a millisecond to the server's
	/// answers, which arrive on another thread.
	/// </summary>
	public bool StepUntil(Func<bool> done, int maxFrames = 600)
	{
		var end = DateTime.UtcNow.AddSeconds(maxFrames / 60.0);
		for (int i = 0; i < maxFrames || DateTime.UtcNow < end; i++)
		{
			if (done()) return true;
			System.Threading.Thread.Sleep(1);
			Engine.Step();
		}
		return done();
	}

	public void Step(int frames = 1)
	{
		for (int i = 0; i < frames; i++) Engine.Step();
	}

	public T Resolve<T>() { return Container.Resolve<T>(); }

	public void Dispose()
	{
		Container.Dispose();
		Engine.Reset();
		Server.Dispose();
	}
}
