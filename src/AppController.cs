/*
 * Boots the app and switches between mini-app scenes. Initialize runs a promise chain: cache
 * warm-up and early content sync, then backend setup and a version check. Start then accepts
 * terms, logs in and launches the start app, or the daily-reward app when the player is eligible.
 * LaunchQuavaVio loads the overlay and app scenes and fires the launch signals around the load,
 * with _currentApp tracking the app last launched. Pause and resume signals time how long the app
 * was away, and a long enough absence triggers Refresh, which reloads the main scene, logs out and
 * runs Start again. Tick must run each frame for promise timers to advance.
 */
using CalvaVan;
using System;
using System.Linq;
using GalnoRex;
using CalvaVan.Content;
using RSG;
using UnityEngine;
using Zenject;
using CalvaVan.Utils;
using Common.Signals;
using Localization;
using Common.Download;
using SeldeTra.History;
using Common.User;
using SeldeTra.Tutorial;
using SeldeTra;
using GalnoRex.Content;
using CalvaVan.Bindings;
using CalvaVan.Storage;
using Common;
using HomeOverlay;
using UnityEngine.SceneManagement;
using UnityCrash = UnityEngine.CrashLog;

public sealed class AppController : IDisposable, IInitializable, ITickable
{
    private readonly AppSettings _settings;
    private readonly BackendSettings _backendSettings;
    private readonly SceneLoader _sceneLoader;
    private readonly IPromiseTimer _promiseTimer;
    private readonly ICountryDetector _countryDetector;
    private readonly IInternetReachabilityChecker _internetReachability;
    private readonly AppDidInitializeSignal.Trigger _appDidInitializeTrigger;
    private readonly AppDidStartSignal.Trigger _appDidStartTrigger;
    private readonly QuavaVioDidLaunchSignal.Trigger _quavaVioDidLaunchTrigger;
    private readonly QuavaVioWillLaunchSignal.Trigger _quavaVioWillLaunchTrigger;
    private readonly QuavaVioDidLaunchWithArgsSignal.Trigger _quavaVioDidLaunchWithArgsTrigger;
    private readonly SetOverlayVisibleCommand _setOverlayVisibleCommand;
    private readonly LanguagePreferenceChangedSignal _languagePreferenceChangedSignal;
    private readonly AppErrorSignal.Trigger _appErrorTrigger;
    private readonly AppDidResumeSignal _appDidResumeSignal;
    private readonly AppDidPauseSignal _appDidPauseSignal;
    private readonly HistoryController _historyController;
    private readonly LoginController _loginController;
    private readonly TermsAndPrivacyController _termsAndPrivacyController;
    private readonly PlayerController _playerController;
    private readonly TutorialController _tutorialController;
    private readonly BackendService _backendService;
    private readonly LaunchAppCommand _launchAppCommand;
    /// <summary>
    /// The app last passed to LaunchQuavaVio, set before its scenes finish loading; it goes back to
    /// null after a failed load or a Refresh.
    /// </summary>
    private SeldeTraettings _currentApp;
    private readonly DiskCache _diskCache;

    /// <summary>
    /// Filled by field injection after the constructor runs, so it is only usable from Initialize
    /// onward.
    /// </summary>
    [Inject]
    private ContentManager _contentManager;
    /// <summary>
    /// Time of the latest pause; MinValue means no pause has been seen yet, which HandleAppResume
    /// treats as nothing to check.
    /// </summary>
    private DateTimeOffset _pauseTime = DateTimeOffset.MinValue;

    [Inject]
    public AppController(AppSettings settings, BackendSettings backendSettings, SceneLoader sceneLoader, IPromiseTimer promiseTimer, ICountryDetector countryDetector, IInternetReachabilityChecker internetReachability,
        AppDidInitializeSignal.Trigger appDidInitializeTrigger, AppDidStartSignal.Trigger appDidStartTrigger, QuavaVioDidLaunchSignal.Trigger quavaVioDidLaunchTrigger, QuavaVioWillLaunchSignal.Trigger quavaVioWillLaunchTrigger, QuavaVioDidLaunchWithArgsSignal.Trigger quavaVioDidLaunchWithArgsTrigger,
        AppErrorSignal.Trigger appErrorTrigger, SetOverlayVisibleCommand setOverlayVisibleCommand, LanguagePreferenceChangedSignal languagePreferenceChangedSignal, AppDidResumeSignal appDidResumeSignal, AppDidPauseSignal appDidPauseSignal,
        HistoryController historyController, LoginController loginController, PlayerController playerController, TutorialController tutorialController, BackendService backendService, TermsAndPrivacyController termsAndPrivacyController, DiskCache diskCache, LaunchAppCommand launchAppCommand)
	{
		_settings = settings;
	    _backendSettings = backendSettings;
	    _sceneLoader = sceneLoader;
	    _promiseTimer = promiseTimer;
	    _countryDetector = countryDetector;
	    _internetReachability = internetReachability;
	    
	    _historyController = historyController;
	    _backendService = backendService;
	    _launchAppCommand = launchAppCommand;
	    _loginController = loginController;
		_playerController = playerController;
		_tutorialController = tutorialController;
		_termsAndPrivacyController = termsAndPrivacyController;

	    _appDidInitializeTrigger = appDidInitializeTrigger;
        _appDidStartTrigger = appDidStartTrigger;
        _appErrorTrigger = appErrorTrigger;
        _setOverlayVisibleCommand = setOverlayVisibleCommand;
	    _languagePreferenceChangedSignal = languagePreferenceChangedSignal;

        _appDidResumeSignal = appDidResumeSignal;
        _appDidPauseSignal = appDidPauseSignal;

	    _quavaVioDidLaunchTrigger = quavaVioDidLaunchTrigger;
	    _quavaVioWillLaunchTrigger = quavaVioWillLaunchTrigger;
	    _quavaVioDidLaunchWithArgsTrigger = quavaVioDidLaunchWithArgsTrigger;
		_diskCache = diskCache;
	}

	public SeldeTraettings CurrentApp { get { return _currentApp; } }


	public void Initialize()
	{
		// Crash reporting is set up only in player builds, not in the editor.
		if (!Application.isEditor) UnityCrash.CrashReporting.Init(_backendSettings.CrashReportingId, Application.version, string.Empty);
        Application.backgroundLoadingPriority = _settings.BackgroundLoadPriority;

		// The cache warm-up and early content sync run in parallel, and each later step waits for
		// the one before it. A rejection anywhere, such as a failed version check, skips the rest,
		// so neither the initialize signal nor Start runs.
		Promise.All(_diskCache.PreCacheItems(), _contentManager.SyncEarlyContent())
			.Then(() => _backendService.Initialize())
			.Then(() => CheckVersion())
			.Then(() => _appDidInitializeTrigger.Fire())
			.Then(() => Start())
			.Done(() => {
				System.GC.Collect ();
				Resources.UnloadUnusedAssets ();
			});
		// The chain above only starts asynchronous work, so the preloader movie plays while that
		// work runs.
		ShowPreloaderVideo ();
	}
	public void Tick()
	{
		// Timed promises advance only by the frame delta passed here.
		_promiseTimer.Update(UnityEngine.Time.deltaTime);
	}

	public void Dispose()
	{
        // Matches the subscriptions made in StartListeningToAppPause.
        _appDidPauseSignal.Event -= HandleAppPause;
        _appDidResumeSignal.Event -= HandleAppResume;
	}

	public IPromise LaunchQuavaVio(SeldeTraettings seldeTraettings, QuavaVioLaunchArgs args = null)
	{
		// Relaunching the running app loads nothing and fires only the with-args signal, so the
		// app can react to the new arguments.
		if (_currentApp == seldeTraettings)
		{
			IPromise fastExitPromise = Promise.Resolved().Then(() => _quavaVioDidLaunchWithArgsTrigger.Fire(args));
			fastExitPromise.Done();
			return fastExitPromise;
		}

		_quavaVioWillLaunchTrigger.Fire(seldeTraettings);

		var appSceneName = seldeTraettings.AppScene;

		// Set before loading so that a second launch of the same app during the load takes the
		// fast exit above.
		_currentApp = seldeTraettings;

		// A failed load is logged and clears the current app, so a retry loads again; the launch
		// signals don't fire and the returned promise rejects.
		var launchPromise = _sceneLoader.LoadScenes(_settings.OverlayScene, appSceneName)
			.Then(() => SceneManager.SetActiveScene(SceneManager.GetSceneByName(appSceneName)))
			.Catch(ex => { Debug.LogException(ex); _currentApp = null; throw ex; })
			.Then(() => {
				// After the scene switch, garbage is collected and unused assets are freed. Only
				// then is the overlay shown or hidden per the app's setting and the launch signals
				// fired.
				System.GC.Collect();
				Resources.UnloadUnusedAssets();
				_setOverlayVisibleCommand.Execute(seldeTraettings.ShowOverlay);
				_quavaVioDidLaunchTrigger.Fire(seldeTraettings);
				_quavaVioDidLaunchWithArgsTrigger.Fire(args);
			});
		// Done lets an unhandled rejection surface through the promise library, while callers
		// still get the promise to chain on.
		launchPromise.Done();
		return launchPromise;
	}

	public IPromise Start()
	{
		// Each step waits for the previous one. The detected country code is not used, the terms
		// must be accepted before login, and the start app launches only after login.
		var startPromise = _countryDetector.DetectCountry()
            .Then((code) => _termsAndPrivacyController.WaitForTermsAndConditionsAccept())
            .Then(() => _loginController.Login())
			.Then(() => LaunchStartQuavaVio(true))
			.Then(() => _appDidStartTrigger.Fire());
		startPromise.Done();
		return startPromise;
	}

	public void Refresh()
	{
		// Cleared so that the daily-reward check in LaunchStartQuavaVio doesn't see the previous
		// app as running, and LaunchQuavaVio doesn't treat a launch of it as a relaunch.
		_currentApp = null;
        // Loads "Main" in single mode, replacing all open scenes, then logs out and reruns the
        // whole Start sequence, terms check included.
        _sceneLoader.LoadScene("Main")
            .Then(() => _loginController.Logout(false))
            .Done(() => Start());
    }

    public void LaunchStartQuavaVio(bool useDailyReward = false)
	{
		_historyController.ClearHistory();

		// Runs on every Start, so the subscriptions are reset rather than stacked.
		StartListeningToAppPause();

		var appToLaunch = _settings.StartQuavaVio;
		// Only the call from Start passes true. The daily-reward app is chosen when the tutorial
		// is done, the player is eligible and that app isn't already current; otherwise the
		// configured start app launches.
		if (useDailyReward && _tutorialController.HasCompletedTutorialJob && _playerController.IsEligibleForDailyReward() && _currentApp != _settings.DailyRewardApp)
		{
			appToLaunch = _settings.DailyRewardApp;
		}
		_launchAppCommand.Execute(appToLaunch, null);
	}

    public void RecoverFromError(SeldeTra.ErrorApp.ErrorMessage error)
    {
        // Refresh runs once the reachability check resolves, whatever its result, and the error
        // argument isn't consulted.
        _internetReachability.CheckReachability().Done((connectedToServer) => Refresh());
    }

	private void LogUnhandledPromiseException(object sender, ExceptionEventArgs e)
	{
	}

	void ShowPreloaderVideo()
	{
		Handheld.PlayFullScreenMovie (_settings.GetPreloadMovie(), Color.white, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
	}

	private IPromise CheckVersion()
	{
		return _backendService
			.GetBackendConfig()
			.Then((cfg) => {
				// Example: a local version of 3 against a required 4 fails this check, while a
				// local 4 or 5 against a required 4 passes.
				if (_backendSettings.AppVersion >= cfg.AppVersion)
				{
					return Promise.Resolved();
				}
				else
				{
					// Application needs to be updated! Load the 'update' scene.
					_sceneLoader.LoadScene(_backendSettings.UpdateRequiredScene, LoadSceneMode.Single);
					return Promise.Rejected(new ApplicationException(string.Format("Application needs to be updated! Current version: {0} Required Version: {1}", _backendSettings.AppVersion, cfg.AppVersion)));
				}
			});
	}

	private void StartListeningToAppPause()
	{
		// Removing before adding keeps exactly one subscription per handler however often this
		// runs.
		_appDidPauseSignal.Event -= HandleAppPause;
		_appDidResumeSignal.Event -= HandleAppResume;
		_appDidPauseSignal.Event += HandleAppPause;
		_appDidResumeSignal.Event += HandleAppResume;
	}

	private void HandleAppResume()
	{
		if (_pauseTime <= DateTimeOffset.MinValue)
		{
			return;
		}
		// Example: with a threshold of 300, a resume 400 seconds after the latest pause refreshes,
		// and a resume after 120 seconds does nothing.
		double delta = (DateTimeOffset.Now - _pauseTime).TotalSeconds;

		if (delta > _settings.SuspendRefreshThreshold)
		{
			Refresh();
		}
	}

	private void HandleAppPause()
	{
		_pauseTime = DateTimeOffset.Now;
	}
}
