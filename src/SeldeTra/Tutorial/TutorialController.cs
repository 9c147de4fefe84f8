/*
 * Runs the in-game tutorial for a logged-in player. At construction it builds every stage once and
 * waits for the login signal. On login it loads saved progress, reads the tutorial job's state
 * from the player, then starts the first incomplete tiered stage and the ambient stage together.
 * Each time a tiered stage's promise resolves, the next incomplete one is looked up and started,
 * so "locked" must be finished before "free" runs. Content updates for the tutorial job refresh
 * the job fields. Logout stops every stage and clears in-memory progress until the next login.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using Common.Repositories;
using Common.Signals;
using Common.User;
using SeldeTra.Tutorial.Sequences;
using GalnoRex.Signals;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

namespace SeldeTra.Tutorial
{
    public sealed class TutorialController : System.IDisposable
    {
        private readonly PlayerController _playerController;
        private readonly PlayerJobRepository _playerJobRepository;
        private readonly TutorialProgress _tutorialProgress;
        private readonly CommunityGameTutorialSequence.Factory _communityGameTutorialFactory;
        private readonly ContactsTutorialSequence.Factory _contactsTutorialFactory;
        private readonly DailyRewardTutorialSequence.Factory _dailyRewardTutorialFactory;
        private readonly EpisodeListenerTutorialSequence.Factory _episodeListenerTutorialFactory;
        private readonly EpisodeListenerDetectFailTutorialSequence.Factory _episodeListenerDetectFailTutorialFactory;
        private readonly EpisodeTutorialSequence.Factory _episodeTutorialFactory;
        private readonly HomescreenTutorialSequence.Factory _homescreenTutorialFactory;
        private readonly JobsTutorialSequence.Factory _jobsTutorialFactory;
        private readonly MapsTutorialSequence.Factory _mapsTutorialFactory;
        private readonly MapsTutorialDetailViewedSequence.Factory _mapsTutorialDetailViewedFactory;
        private readonly ShopTutorialSequence.Factory _shopTutorialFactory;
        private readonly SwordCollectionTutorialSequence.Factory _swordCollectionTutorialFactory;
        private readonly SwordCollectionDetailViewedTutorialSequence.Factory _swordCollectionDetailViewedTutorialFactory;
        private readonly SwordLevelUpTutorialSequence.Factory _swordLevelUpTutorialFactory;
        private readonly TopBarTutorialSequence.Factory _topBarTutorialFactory;
        private readonly IntroTutorialSequence.Factory _introTutorialFactory;
        private readonly TrophiesTutorialSequence.Factory _trophiesTutorialFactory;
        private readonly VlogsTutorialSequence.Factory _vlogsTutorialFactory;
        private readonly ContentUpdatedSignal _contentUpdatedSignal;
        private readonly PlayerJobsUpdatedSignal _playerJobsUpdatedSignal;
        private readonly PlayerUpdatedSignal _playerUpdatedSignal;
        private readonly LoggedInSignal _loggedInSignal;
        private readonly LoggedOutSignal _loggedOutSignal;

        /// <summary>
        /// Stages run strictly in list order, one at a time; the list is built once in the
        /// constructor and reused across every login.
        /// </summary>
        private List<TutorialStage> _tieredTutorialStages;
        /// <summary>
        /// Runs alongside the tiered stages, outside their ordering, and is started on every login
        /// without a completion callback.
        /// </summary>
        private TutorialStage _ambientTutorialStage;

        [Inject]
        public TutorialController(
            PlayerController playerController,
            PlayerJobRepository playerJobRepository,
            TutorialProgress tutorialProgress,
            CommunityGameTutorialSequence.Factory communityGameTutorialFactory,
            ContactsTutorialSequence.Factory contactsTutorialFactory,
            DailyRewardTutorialSequence.Factory dailyRewardTutorialFactory,
            EpisodeListenerTutorialSequence.Factory episodeListenerTutorialFactory,
            EpisodeListenerDetectFailTutorialSequence.Factory episodeListenerDetectFailTutorialFactory,
            EpisodeTutorialSequence.Factory episodeTutorialFactory,
            HomescreenTutorialSequence.Factory homescreenTutorialFactory,
            JobsTutorialSequence.Factory jobsTutorialFactory,
            MapsTutorialSequence.Factory mapsTutorialFactory,
            MapsTutorialDetailViewedSequence.Factory mapsTutorialDetailViewedFactory,
            ShopTutorialSequence.Factory shopTutorialFactory,
            SwordCollectionTutorialSequence.Factory swordCollectionTutorialFactory,
            SwordCollectionDetailViewedTutorialSequence.Factory swordCollectionDetailViewedTutorialFactory,
            SwordLevelUpTutorialSequence.Factory swordLevelUpTutorialFactory,
            TopBarTutorialSequence.Factory topBarTutorialFactory,
            IntroTutorialSequence.Factory introTutorialFactory,
            TrophiesTutorialSequence.Factory trophiesTutorialFactory,
            VlogsTutorialSequence.Factory vlogsTutorialFactory,
            ContentUpdatedSignal contentUpdatedSignal,
            LoggedInSignal loggedInSignal,
            LoggedOutSignal loggedOutSignal)
        {
            // -1 means no active tutorial job was found; it stays so until CheckJobCompletion
            // finds one.
            CurrentJobStep = -1;
            _playerController = playerController;
            _playerJobRepository = playerJobRepository;
            _tutorialProgress = tutorialProgress;
            _communityGameTutorialFactory = communityGameTutorialFactory;
            _contactsTutorialFactory = contactsTutorialFactory;
            _dailyRewardTutorialFactory = dailyRewardTutorialFactory;
            _episodeListenerTutorialFactory = episodeListenerTutorialFactory;
            _episodeListenerDetectFailTutorialFactory = episodeListenerDetectFailTutorialFactory;
            _episodeTutorialFactory = episodeTutorialFactory;
            _homescreenTutorialFactory = homescreenTutorialFactory;
            _jobsTutorialFactory = jobsTutorialFactory;
            _mapsTutorialFactory = mapsTutorialFactory;
            _mapsTutorialDetailViewedFactory = mapsTutorialDetailViewedFactory;
            _shopTutorialFactory = shopTutorialFactory;
            _swordCollectionTutorialFactory = swordCollectionTutorialFactory;
            _swordCollectionDetailViewedTutorialFactory = swordCollectionDetailViewedTutorialFactory;
            _swordLevelUpTutorialFactory = swordLevelUpTutorialFactory;
            _topBarTutorialFactory = topBarTutorialFactory;
            _introTutorialFactory = introTutorialFactory;
            _trophiesTutorialFactory = trophiesTutorialFactory;
            _vlogsTutorialFactory = vlogsTutorialFactory;
            _contentUpdatedSignal = contentUpdatedSignal;
            _loggedInSignal = loggedInSignal;
            _loggedOutSignal = loggedOutSignal;

            // Only login is watched from construction; the content and logout handlers are
            // attached in StartTutorial and removed in StopTutorial, so each session holds one
            // subscription of each.
            _loggedInSignal.Event += StartTutorial;
            // Stages and their sequences are created here once, not per login, so the same
            // instances are started again after each logout.
            CreateTutorialStages();
        }

        /// <summary>
        /// Set from the player's completed jobs; keeps its previous value when the tutorial job or
        /// the completed list is unavailable.
        /// </summary>
        public bool HasCompletedTutorialJob { get; private set; }

        public int CurrentJobStep { get; private set; }

        /// <summary>
        /// Detaches from login and logout; the content handler is only removed by StopTutorial.
        /// </summary>
        public void Dispose()
        {
            _loggedInSignal.Event -= StartTutorial;
            _loggedOutSignal.Event -= StopTutorial;
        }

        private void StartTutorial()
        {
            // Saved progress is loaded before any stage is checked or started.
            _tutorialProgress.RestoreSavedStats();
            _contentUpdatedSignal.Event += HandleContentUpdated;
            _loggedOutSignal.Event += StopTutorial;

            // Job fields are refreshed before stages start, so they hold the current job state by
            // then.
            CheckJobCompletion();

            // Tiered and ambient stages run at the same time; only the tiered ones chain on
            // completion.
            StartNextStage();
            _ambientTutorialStage.Start().Done();
        }

        private void StopTutorial()
        {
            _contentUpdatedSignal.Event -= HandleContentUpdated;
            _loggedOutSignal.Event -= StopTutorial;
            StopTutorialStages();
        }

        private void StartNextStage()
        {
            // SkipWhile drops completed stages from the front and stops at the first incomplete
            // one. For example, locked complete and free incomplete yields free; if all are
            // complete the result is null and nothing starts.
            var tutorialStage = _tieredTutorialStages
                .SkipWhile(stage => stage.IsComplete())
                .FirstOrDefault();

            // Done(StartNextStage) repeats the lookup once this stage's promise resolves, and a
            // stage that still reports incomplete then is chosen again. A rejected promise does
            // not call it, so the chain halts there.
            if (tutorialStage != null)
                tutorialStage.Start().Done(StartNextStage);
        }

        private void CreateTutorialStages()
        {
            // The ambient stage holds only the top bar sequence.
            _ambientTutorialStage = new TutorialStage("ambient",
                _topBarTutorialFactory.Create());

            // The intro sequence receives this controller, matching the factory binding that takes
            // a TutorialController argument.
            var lockedTutorialStage = new TutorialStage("locked",
                _introTutorialFactory.Create(this));

            // All sequences here start together, and only once the locked stage reports complete.
            var freeTutorialStage = new TutorialStage("free",
                _homescreenTutorialFactory.Create(),
                _episodeListenerTutorialFactory.Create(),
                _episodeTutorialFactory.Create(),
                _vlogsTutorialFactory.Create(),
                _swordCollectionTutorialFactory.Create(),
                _swordCollectionDetailViewedTutorialFactory.Create(),
                _swordLevelUpTutorialFactory.Create(),
                _mapsTutorialFactory.Create(),
                _mapsTutorialDetailViewedFactory.Create(),
                _dailyRewardTutorialFactory.Create(),
                _trophiesTutorialFactory.Create(),
                _shopTutorialFactory.Create(),
                _contactsTutorialFactory.Create(),
                _jobsTutorialFactory.Create(),
                _communityGameTutorialFactory.Create());

            _tieredTutorialStages = new List<TutorialStage>
            {
                lockedTutorialStage,
                freeTutorialStage
            };
        }

        private void StopTutorialStages()
        {
            // Stop is called on every stage, including ones never started, because the controller
            // does not track which ones are running.
            _ambientTutorialStage.Stop();

            foreach (var stage in _tieredTutorialStages)
            {
                stage.Stop();
            }

            // Clears only the in-memory progress; nothing is written to the profile here, so the
            // next login restores the saved steps.
            _tutorialProgress.ResetStats();

            System.GC.Collect();
        }

        private void HandleContentUpdated(uint id)
        {
            // Ignores updates for any other content id, and any update while no tutorial job is
            // set.
            if (_playerJobRepository.TutorialJob != null && id == _playerJobRepository.TutorialJob.Id)
            {
                CheckJobCompletion();
            }
        }

        private void CheckJobCompletion()
        {
            var completed = _playerController.GetCompletedJobs();
            var tutorialJob = _playerJobRepository.TutorialJob;

            // When either is missing, the method returns before touching HasCompletedTutorialJob
            // or CurrentJobStep, so both keep their previous values.
            if (tutorialJob == null || completed == null)
            {
                return;
            }

            HasCompletedTutorialJob = completed.Contains(tutorialJob.Id);

            // Looks for the tutorial job among active jobs. An active entry with this id and nr 3
            // sets CurrentJobStep to 3, and no entry sets -1, so a job that is completed and no
            // longer active reads -1.
            var activeJob = _playerController
                .GetActiveJobs()
                .FirstOrDefault(j => j.id == tutorialJob.Id);
            CurrentJobStep = activeJob != null ? activeJob.nr : -1;
        }
    }
}
