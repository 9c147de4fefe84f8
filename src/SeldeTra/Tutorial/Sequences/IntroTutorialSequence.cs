/*
 * Runs the first-run tutorial as a list of eight promise-returning steps. Each step waits for a
 * player action, such as an app launch, a started job, a viewed sword or a viewed reward, and then
 * shows a dialogue. The constructor stores the injected services and fills _sequenceSteps. Start
 * sets the stored progress to the step count when the tutorial job is already complete. Two wait
 * helpers listen to _quavaVioDidLaunchSignal while they wait, and the intro and outro fetch the
 * backend config before playing a full-screen video.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using RSG.Promises;
using UnityEngine;
using CalvaVan.SeldeTra.SwordCollectionApp;
using CalvaVan.Utils;
using CalvaVan.SeldeTra.MapsApp;

namespace SeldeTra.Tutorial.Sequences
{
    public partial class IntroTutorialSequence : BaseTutorialSequence
    {
        /// <summary>
        /// Zenject factory that takes a TutorialController when creating a sequence; the container
        /// supplies the other constructor parameters.
        /// </summary>
        public class Factory : Zenject.Factory<TutorialController, IntroTutorialSequence> 
        {
        }

        private readonly TutorialController _tutorialController;
        private readonly TutorialProgress _tutorialProgress;
        private readonly GalnoRex.BackendService _backendService;
        private readonly Common.Repositories.TutorialVideoRepository _tutorialVideoRepository;
        private readonly Common.RewardOverlay.RewardController _rewardController;
        private readonly Common.Signals.PlayerJobStartedSignal _playerJobStartedSignal;
        private readonly SwordDetailsViewedSignal _swordDetailsViewedSignal;
        private readonly Common.Signals.RewardViewedSignal _rewardViewedSignal;
        private readonly AllSeldeTra _allSeldeTra;

        [Zenject.Inject]
        public IntroTutorialSequence(TutorialController tutorialController,
            TutorialProgress tutorialProgress,
            GalnoRex.BackendService backendService,
            Common.Repositories.TutorialVideoRepository tutorialVideoRepository,
            Common.RewardOverlay.RewardController rewardController,
            Common.Signals.PlayerJobStartedSignal playerJobStartedSignal,
            SwordDetailsViewedSignal swordDetailsViewedSignal,
            Common.Signals.RewardViewedSignal rewardViewedSignal,
            AllSeldeTra allSeldeTra,
            HomeOverlay.ShowHomeButtonIndicatorSignal.Trigger homeIndicatorTrigger)
        {
            _tutorialController = tutorialController;
            _tutorialProgress = tutorialProgress;
            _backendService = backendService;
            _tutorialVideoRepository = tutorialVideoRepository;
            _rewardController = rewardController;
            _playerJobStartedSignal = playerJobStartedSignal;
            _swordDetailsViewedSignal = swordDetailsViewedSignal;
            _rewardViewedSignal = rewardViewedSignal;
            _allSeldeTra = allSeldeTra;

            // Every entry is a factory, so no waiting or subscribing starts until that entry is
            // invoked. homeIndicatorTrigger is not stored in a field; only these lambdas capture
            // it. PlayOutro is added as a method group because it already matches Func<IPromise>.
            _sequenceSteps = new List<Func<IPromise>>
            {
                // video play
                () => WaitForAppLaunched(allSeldeTra.LaunchApp)
                    .Then(PlayIntro)
                    .Then(() => ShowDialogue("homescreen_1")),

                // wait for main app launch
                () => WaitForAppLaunched(allSeldeTra.ForHireApp)
                    .Then(() => ShowDialogue("jobs_myjobs_1")),

                // wait for job started
                () => WaitForJobStarted()
                    .Then(id => ShowDialogue("home_button"))
                    .Then(() => homeIndicatorTrigger.Fire(true)),

                // wait for sword app load
                () => WaitForSwords()
                    .Then(() => ShowDialogue("tutorial_2")),

                // wait for sword details view
                () => WaitForSwordDetailsViewed()
                    .Then(sword => ShowDialogue("tutorial_3"))
                    .Then(() => homeIndicatorTrigger.Fire(true)),

                // wait for job app load
                () => WaitForJobs()
                    .Then(() => ShowDialogue("tutorial_5")),

                // wait for job complete
                () => WaitForRewardViewed()
                    .Then(id => ShowDialogue("tutorial_6")),

                // outro / finish
                PlayOutro
            };
        }

        /// <summary>
        /// For a player who has completed the tutorial job, progress is set to _sequenceSteps.Count
        /// before base.Start runs. That count is 8 here, one past the last index 7, so the stored
        /// progress points past the final step.
        /// </summary>
        public override IPromise Start()
        {
            if (_tutorialController.HasCompletedTutorialJob)
            {
                _tutorialProgress.SetProgress(this, _sequenceSteps.Count);
            }

            return base.Start();
        }

        /// <summary>
        /// Resolves when SwordCollectionApp launches. While it waits, each launch of LaunchApp
        /// shows tutorial_1 again, once per launch, and launches of any other app are ignored.
        /// </summary>
        private IPromise WaitForSwords()
        {
            var p = WaitForAppLaunched(_allSeldeTra.SwordCollectionApp);

            Action<SeldeTraettings> showHomeDialogue = (app) => 
            {
                if (app == _allSeldeTra.LaunchApp)
                    ShowDialogue("tutorial_1");
            };
            _quavaVioDidLaunchSignal.Event += showHomeDialogue;

            // Finally runs whether p resolves or rejects, so the tutorial_1 prompt is detached as
            // soon as this wait ends and cannot fire during later steps.
            p.Finally(() =>
            {
                _quavaVioDidLaunchSignal.Event -= showHomeDialogue;
            });

            return p;
        }

        /// <summary>
        /// Same pattern as WaitForSwords, but it waits for ForHireApp and shows tutorial_4 on each
        /// LaunchApp launch in the meantime.
        /// </summary>
        private IPromise WaitForJobs()
        {
            var p = WaitForAppLaunched(_allSeldeTra.ForHireApp);

            Action<SeldeTraettings> showHomeDialogue = (app) => 
            {
                if (app == _allSeldeTra.LaunchApp)
                    ShowDialogue("tutorial_4");
            };
            _quavaVioDidLaunchSignal.Event += showHomeDialogue;

            p.Finally(() =>
            {
                _quavaVioDidLaunchSignal.Event -= showHomeDialogue;
            });

            return p;
        }

        /// <summary>
        /// Resolves only after the backend config arrives and PlayVideo has been called for
        /// "start". If the config request fails, the promise rejects and no video plays.
        /// </summary>
        private IPromise PlayIntro()
        {
            return _backendService
                .GetBackendConfig()
                .Then(cfg => 
                {
                    PlayVideo(cfg.Urls.base_url_uploads + "video/", "start");
                    return Promise.Resolved();
                });
        }

        /// <summary>
        /// Final step: once the config arrives it plays the "end" video, and a failed config
        /// request rejects the step in the same way as PlayIntro.
        /// </summary>
        private IPromise PlayOutro()
        {
            return _backendService
                .GetBackendConfig()
                .Then(cfg =>
                {
                    PlayVideo(cfg.Urls.base_url_uploads + "video/", "end");
                    return Promise.Resolved();
                });
        }

        /// <summary>
        /// Looks up the video entry by name and appends its Url directly to basepath without adding
        /// a separator. The callers pass base_url_uploads plus "video/": with base_url_uploads "B/"
        /// and a Url of "x.mp4", the result is "B/video/x.mp4".
        /// </summary>
        private void PlayVideo(string basepath, string name)
        {
            var vid = _tutorialVideoRepository.GetTutorialVideo(name);

            var url = basepath + vid.Url;
            // Hides the controls, fills the screen while keeping the aspect ratio (cropping if
            // needed), and shows black behind the movie.
            Handheld.PlayFullScreenMovie(url, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);
        }
    }
}
