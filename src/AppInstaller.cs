/*
 * Binds the game-wide services of the Main scene: the assets and scene components set in the
 * inspector as instances, the content, backend, player and download services as singletons, the
 * chest reward factory, the overlay command, and every signal with its trigger. In the host,
 * GameHost.Boot installs it into the game container after SceneBuilder.Set has filled each
 * serialized field, and before ResolveRoots and Initialize. Bindings marked NonLazy are built when
 * the roots are resolved. The others are built on first resolve.
 */
using CalvaVan.Cheats;
using CalvaVan.Storage;
using CalvaVan.Utils;
using Common;
using Common.Content;
using Common.Download;
using Common.EventLog;
using Common.Json;
using Common.Repositories;
using Common.RewardOverlay;
using Common.Signals;
using Common.User;
using CalvaVan.SeldeTra.SwordCollectionApp;
using CalvaVan.SeldeTra.TopBar;
using Dalton;
using Dalton.Signals;
using GalnoRex;
using GalnoRex.Content;
using GalnoRex.Signals;
using HomeOverlay;
using Localization;
using RSG;
using SeldeTra;
using SeldeTra.DailyRewardApp;
using SeldeTra.EpisodeListenerApp;
using SeldeTra.ForHireApp;
using SeldeTra.RewardsApp.RewardViews;
using SeldeTra.Shared;
using SeldeTra.ShopApp;
using SeldeTra.VideoPlayerApp;
using UnityEngine;
using Zenject;

/// <summary>
/// The Main scene's installer: AppController and the services, signals and commands that the
/// rest of the game resolves. The global ScriptableObject installers keep their own bindings.
/// </summary>
public class AppInstaller : MonoInstaller
{
	#region Fields
	/// <summary>
	/// Each field below is bound as it stands, so it must be assigned before the container installs
	/// this installer. The host sets all of them by name with SceneBuilder.Set.
	/// </summary>
	[SerializeField] private AppSettings _appSettings;
	[SerializeField] private BackendSettings _backendSettings;
	[SerializeField] private AllSeldeTra _allApps;
	[SerializeField] private CoroutineProvider _coroutineProvider;
	[SerializeField] private SoundManager _soundManager;
	[SerializeField] private AdController _adController;
	[SerializeField] private NotificationController _notificationController;
	[SerializeField] private DailyRewardRewardFactory _dailyRewardRewardFactory;

	/// <summary>
	/// The prefab is not bound itself. It only feeds the chest reward factory, which clones it for
	/// each reward.
	/// </summary>
	[Header("Prefabs")]
	[SerializeField] private ChestRewardView _chestRewardPrefab;
	#endregion

	public override void InstallBindings()
	{
		// Instance bindings register the given object as is, so the settings assets and scene
		// components resolve to the objects the host built, not to new ones.
		Container.BindInstance(_appSettings);
		Container.BindInstance(_backendSettings);
		Container.BindInstance(_allApps);
		// Bound under the interface only: consumers ask for ICoroutineProvider, and the concrete
		// CoroutineProvider type is not bound here.
		Container.BindInstance<ICoroutineProvider>(_coroutineProvider);
		Container.BindInstance(_soundManager);
		Container.BindInstance(_adController);
		Container.BindInstance(_notificationController);
		Container.BindInstance(_dailyRewardRewardFactory);

		// AppController is one instance shared under its own type and each interface it
		// implements, so the container can reach it through those interfaces as well.
		Container.BindAllAsSingle<AppController>();
		Container.Bind<SceneLoader>().AsSingle();
		Container.Bind<IPromiseTimer>().To<PromiseTimer>().AsSingle();

		// Content: the repositories and the localizer register with the ContentManager when they
		// are built, so they are built at install time, before the early content sync.
		Container.Bind<IJsonSerializer>().To<NewtonsoftJson>().AsSingle();
		Container.Bind<IJsonDeserializer>().To<NewtonsoftJson>().AsSingle();
		Container.Bind<ContentManager>().AsSingle();
		Container.Bind<DiskCache>().AsSingle();
		Container.Bind<ProfileManager>().AsSingle();
		// These NonLazy singletons are created when the container resolves its roots, even when no
		// other binding requests them.
		Container.Bind<Localizer>().AsSingle().NonLazy();
		Container.Bind<SwordRepository>().AsSingle().NonLazy();
		Container.Bind<CharacterRepository>().AsSingle().NonLazy();
		Container.Bind<VideoRepository>().AsSingle().NonLazy();
		Container.Bind<VlogRepository>().AsSingle().NonLazy();
		Container.Bind<GamesRepository>().AsSingle().NonLazy();
		Container.Bind<MapLocationRepository>().AsSingle().NonLazy();
		Container.Bind<MapLocationItemRepository>().AsSingle().NonLazy();
		Container.Bind<PlayerJobRepository>().AsSingle().NonLazy();
		Container.Bind<RewardCollectionRepository>().AsSingle().NonLazy();
		Container.Bind<RewardCollectionSkinRepository>().AsSingle().NonLazy();
		Container.Bind<TutorialDialogueRepository>().AsSingle().NonLazy();
		Container.Bind<TutorialVideoRepository>().AsSingle().NonLazy();

		// Backend, player and downloads.
		Container.Bind<BackendService>().AsSingle();
		Container.Bind<BackendEventResponseHandler>().AsSingle();
		// LoginController and TermsAndPrivacyController are single instances, so the login scene
		// handler in Program resolves the same objects the game uses.
		Container.Bind<LoginController>().AsSingle();
		Container.Bind<TermsAndPrivacyController>().AsSingle();
		Container.Bind<Player>().AsSingle();
		Container.Bind<PlayerController>().AsSingle();
		// Bound to every interface too, like AppController, so one instance serves each consumer
		// of those interfaces.
		Container.BindAllAsSingle<PlayerJobController>();
		Container.BindAllAsSingle<CooldownController>();
		Container.Bind<RewardController>().AsSingle();
		Container.Bind<CharacterMessageController>().AsSingle();
		Container.Bind<VideoController>().AsSingle();
		Container.Bind<DaltonService>().AsSingle();
		Container.Bind<ImageDownloadSpinner>().AsSingle();
		Container.Bind<IFileDownloader>().To<FileDownloader>().AsSingle();
		Container.Bind<IAssetDownloader<Texture2D>>().To<TextureDownloader>().AsSingle();
		Container.Bind<ICountryDetector>().To<CountryDetector>().AsSingle();
		Container.Bind<IInternetReachabilityChecker>().To<InternetReachabilityChecker>().AsSingle();
		Container.BindAllAsSingle<SyncDownloader>();
		// JobValidator is also bound to its interfaces, and it is created at root resolution
		// rather than on first request.
		Container.BindAllAsSingle<JobValidator>().NonLazy();
		Container.BindAllAsSingle<DebugConsole>();
		// CheatInstaller is created at root resolution even when no other type depends on it.
		Container.Bind<CheatInstaller>().AsSingle().NonLazy();

		// Each Create call on ChestRewardView.EventFactory clones the chest prefab and injects the
		// reward collection data into the copy. In the host the prefab sits under an inactive
		// object, so it never runs on its own.
		Container.BindFactory<EventsResponseVO.Event.RewardCollectionData, ChestRewardView, ChestRewardView.EventFactory>().FromPrefab(_chestRewardPrefab);

		// Executing SetOverlayVisibleCommand with a bool calls SetOverlayVisible on one shared
		// handler instance.
		Container.BindCommand<SetOverlayVisibleCommand, bool>().To<SetOverlayVisibleCommandHandler>(h => h.SetOverlayVisible).AsSingle();

		InstallSignals();
	}

	/// <summary>
	/// Pairs each signal with its Trigger: triggers fire the signal's Event, and listeners resolve
	/// the signal to subscribe. Program does this with LoggedInSignal, AppDidStartSignal and
	/// QuavaVioDidLaunchSignal, so those bindings must stay.
	/// </summary>
	private void InstallSignals()
	{
		// App lifecycle signals: initialize, start, pause, resume, error, language change and app
		// launches.
		Container.BindSignal<AppDidInitializeSignal>();
		Container.BindTrigger<AppDidInitializeSignal.Trigger>();
		Container.BindSignal<AppDidStartSignal>();
		Container.BindTrigger<AppDidStartSignal.Trigger>();
		Container.BindSignal<AppDidPauseSignal>();
		Container.BindTrigger<AppDidPauseSignal.Trigger>();
		// AppPauseRelay fires these two triggers from OnApplicationPause: true fires pause and
		// false fires resume.
		Container.BindSignal<AppDidResumeSignal>();
		Container.BindTrigger<AppDidResumeSignal.Trigger>();
		Container.BindSignal<AppErrorSignal>();
		Container.BindTrigger<AppErrorSignal.Trigger>();
		Container.BindSignal<LanguagePreferenceChangedSignal>();
		Container.BindTrigger<LanguagePreferenceChangedSignal.Trigger>();
		Container.BindSignal<QuavaVioWillLaunchSignal>();
		Container.BindTrigger<QuavaVioWillLaunchSignal.Trigger>();
		// Program waits for this signal's app argument, together with AppDidStartSignal, to stop
		// stepping frames.
		Container.BindSignal<QuavaVioDidLaunchSignal>();
		Container.BindTrigger<QuavaVioDidLaunchSignal.Trigger>();
		Container.BindSignal<QuavaVioDidLaunchWithArgsSignal>();
		Container.BindTrigger<QuavaVioDidLaunchWithArgsSignal.Trigger>();

		// Login, network and backend errors, cooldowns and job events.
		Container.BindSignal<LoggedInSignal>();
		Container.BindTrigger<LoggedInSignal.Trigger>();
		Container.BindSignal<LoggedOutSignal>();
		Container.BindTrigger<LoggedOutSignal.Trigger>();
		Container.BindSignal<NetworkErrorSignal>();
		Container.BindTrigger<NetworkErrorSignal.Trigger>();
		Container.BindSignal<BackendErrorSignal>();
		Container.BindTrigger<BackendErrorSignal.Trigger>();
		Container.BindSignal<GenericErrorSignal>();
		Container.BindTrigger<GenericErrorSignal.Trigger>();
		Container.BindSignal<CooldownReadySignal>();
		Container.BindTrigger<CooldownReadySignal.Trigger>();
		Container.BindSignal<CooldownErrorSignal>();
		Container.BindTrigger<CooldownErrorSignal.Trigger>();
		Container.BindSignal<JobStartedEventSignal>();
		Container.BindTrigger<JobStartedEventSignal.Trigger>();
		Container.BindSignal<JobCompletedTaskEventSignal>();
		Container.BindTrigger<JobCompletedTaskEventSignal.Trigger>();

		// Player and content updates, and views the player has seen.
		Container.BindSignal<PlayerUpdatedSignal>();
		Container.BindTrigger<PlayerUpdatedSignal.Trigger>();
		Container.BindSignal<ContentUpdatedSignal>();
		Container.BindTrigger<ContentUpdatedSignal.Trigger>();
		Container.BindSignal<PlayerJobStartedSignal>();
		Container.BindTrigger<PlayerJobStartedSignal.Trigger>();
		Container.BindSignal<PlayerJobsUpdatedSignal>();
		Container.BindTrigger<PlayerJobsUpdatedSignal.Trigger>();
		Container.BindSignal<AdventureJobStartedSignal>();
		Container.BindTrigger<AdventureJobStartedSignal.Trigger>();
		Container.BindSignal<RewardViewedSignal>();
		Container.BindTrigger<RewardViewedSignal.Trigger>();
		Container.BindSignal<CharacterDetailsViewedSignal>();
		Container.BindTrigger<CharacterDetailsViewedSignal.Trigger>();
		Container.BindSignal<MapLocationViewedSignal>();
		Container.BindTrigger<MapLocationViewedSignal.Trigger>();
		Container.BindSignal<MapLocationDetailsViewedSignal>();
		Container.BindTrigger<MapLocationDetailsViewedSignal.Trigger>();
		Container.BindSignal<MapLocationExploredSignal>();
		Container.BindTrigger<MapLocationExploredSignal.Trigger>();
		Container.BindSignal<VlogVideoViewedSignal>();
		Container.BindTrigger<VlogVideoViewedSignal.Trigger>();
		Container.BindSignal<EpisodeVideoViewedSignal>();
		Container.BindTrigger<EpisodeVideoViewedSignal.Trigger>();
		Container.BindSignal<EpisodeDetectionFailedSignal>();
		Container.BindTrigger<EpisodeDetectionFailedSignal.Trigger>();
		Container.BindSignal<ShowHomeButtonIndicatorSignal>();
		Container.BindTrigger<ShowHomeButtonIndicatorSignal.Trigger>();
		// The two top bar signals, declared in CalvaVan.SeldeTra.TopBar, carry no payload.
		Container.BindSignal<SetDisplayNameViewedSignal>();
		Container.BindTrigger<SetDisplayNameViewedSignal.Trigger>();
		Container.BindSignal<InventoryViewedSignal>();
		Container.BindTrigger<InventoryViewedSignal.Trigger>();

		// Sword collection and shop signals. The first five are declared in the sword collection
		// app's Signals file.
		Container.BindSignal<SwordDetailsViewedSignal>();
		Container.BindTrigger<SwordDetailsViewedSignal.Trigger>();
		Container.BindSignal<SwordFilteredSearchSignal>();
		Container.BindTrigger<SwordFilteredSearchSignal.Trigger>();
		Container.BindSignal<SwordFusedSignal>();
		Container.BindTrigger<SwordFusedSignal.Trigger>();
		Container.BindSignal<MySwordsPageViewedSignal>();
		Container.BindTrigger<MySwordsPageViewedSignal.Trigger>();
		Container.BindSignal<AllSwordsPageViewedSignal>();
		Container.BindTrigger<AllSwordsPageViewedSignal.Trigger>();
		Container.BindSignal<PlayerJobsPageViewedSignal>();
		Container.BindTrigger<PlayerJobsPageViewedSignal.Trigger>();
		Container.BindSignal<AdventureJobsPageViewedSignal>();
		Container.BindTrigger<AdventureJobsPageViewedSignal.Trigger>();
		Container.BindSignal<AdventureJobsSwordSelectPageViewedSignal>();
		Container.BindTrigger<AdventureJobsSwordSelectPageViewedSignal.Trigger>();
		Container.BindSignal<VlogsPageViewedSignal>();
		Container.BindTrigger<VlogsPageViewedSignal.Trigger>();
		Container.BindSignal<EpisodesPageViewedSignal>();
		Container.BindTrigger<EpisodesPageViewedSignal.Trigger>();
		Container.BindSignal<BuySwordSignal>();
		Container.BindTrigger<BuySwordSignal.Trigger>();
		Container.BindSignal<BuyChestSignal>();
		Container.BindTrigger<BuyChestSignal.Trigger>();
	}
}
