/*
 * Wraps the server calls for starting, stopping and completing jobs, and reads job progress from
 * the player state held by PlayerController. The first active job counts as the active job; its
 * progress number nr is the index of the next task. Initialize subscribes to six "viewed" signals
 * and Dispose removes them. Each handler passes a task type and a content id to
 * CompleteTaskIfActive, which sends the next task count to the server when they match the active
 * task. The player state is not changed here.
 */
using System;
using System.Linq;
using CalvaVan.SeldeTra.SwordCollectionApp;
using Common.Content;
using Common.Repositories;
using Common.Signals;
using Common.User;
using GalnoRex;
using GalnoRex.Content;
using Localization;
using RSG;
using Zenject;

namespace SeldeTra.ForHireApp
{
    /// <summary>
    /// Starts, stops and completes player jobs on the server and reports the active job's
    /// progress. While a job runs, the content the player views is matched against its current task,
    /// and a match completes that task on the server.
    /// </summary>
    public class PlayerJobController : IInitializable, IDisposable
    {
        private readonly BackendService _backendService;
        private readonly PlayerController _playerController;
        private readonly PlayerJobRepository _playerJobRepository;
        private readonly AllSeldeTra _allApps;
        private readonly Localizer _localizer;
        /// <summary>
        /// The six signals in this group are the ones subscribed in Initialize and unsubscribed in
        /// Dispose.
        /// </summary>
        private readonly SwordDetailsViewedSignal _swordDetailsViewedSignal;
        private readonly CharacterDetailsViewedSignal _characterDetailsViewedSignal;
        private readonly MapLocationViewedSignal _mapLocationViewedSignal;
        private readonly MapLocationExploredSignal _mapLocationExploredSignal;
        private readonly VlogVideoViewedSignal _vlogVideoViewedSignal;
        private readonly EpisodeVideoViewedSignal _episodeVideoViewedSignal;

        public PlayerJobController(BackendService backendService, PlayerController playerController,
            PlayerJobRepository playerJobRepository, AllSeldeTra allApps, Localizer localizer,
            SwordDetailsViewedSignal swordDetailsViewedSignal, CharacterDetailsViewedSignal characterDetailsViewedSignal,
            MapLocationViewedSignal mapLocationViewedSignal, MapLocationExploredSignal mapLocationExploredSignal,
            VlogVideoViewedSignal vlogVideoViewedSignal, EpisodeVideoViewedSignal episodeVideoViewedSignal)
        {
            _backendService = backendService;
            _playerController = playerController;
            _playerJobRepository = playerJobRepository;
            _allApps = allApps;
            _localizer = localizer;
            _swordDetailsViewedSignal = swordDetailsViewedSignal;
            _characterDetailsViewedSignal = characterDetailsViewedSignal;
            _mapLocationViewedSignal = mapLocationViewedSignal;
            _mapLocationExploredSignal = mapLocationExploredSignal;
            _vlogVideoViewedSignal = vlogVideoViewedSignal;
            _episodeVideoViewedSignal = episodeVideoViewedSignal;
        }

        public void Initialize()
        {
            _swordDetailsViewedSignal.Event += HandleSwordViewed;
            _characterDetailsViewedSignal.Event += HandleCharacterViewed;
            _mapLocationViewedSignal.Event += HandleLocationViewed;
            _mapLocationExploredSignal.Event += HandleLocationExplored;
            _vlogVideoViewedSignal.Event += HandleVlogViewed;
            _episodeVideoViewedSignal.Event += HandleEpisodeViewed;
        }

        public void Dispose()
        {
            _swordDetailsViewedSignal.Event -= HandleSwordViewed;
            _characterDetailsViewedSignal.Event -= HandleCharacterViewed;
            _mapLocationViewedSignal.Event -= HandleLocationViewed;
            _mapLocationExploredSignal.Event -= HandleLocationExplored;
            _vlogVideoViewedSignal.Event -= HandleVlogViewed;
            _episodeVideoViewedSignal.Event -= HandleEpisodeViewed;
        }

        /// <summary>
        /// These checks read the player state, not the job repository.
        /// </summary>
        public bool IsAnyJobActive() { return _playerController.GetActiveJobs().Any(); }
        public bool IsJobActive(PlayerJob job) { return _playerController.GetActiveJobs().Any(j => j.id == job.Id); }
        public bool IsJobCompleted(PlayerJob job) { return _playerController.GetCompletedJobs().Contains(job.Id); }

        public PlayerJob GetActiveJob()
        {
            // Any active jobs after the first are ignored by GetActiveJob and GetActiveTask.
            var state = _playerController.GetActiveJobs().FirstOrDefault();
            return state != null ? _playerJobRepository.GetPlayerJobById(state.id) : null;
        }

        /// <summary>
        /// nr counts the tasks done; 0 for a job that is not running.
        /// </summary>
        public PlayerStateVO.JobState GetJobState(PlayerJob job)
        {
            // A job that is not running gets a fresh state with only its id set, so nr stays 0.
            return _playerController.GetActiveJobs().FirstOrDefault(j => j.id == job.Id) ?? new PlayerStateVO.JobState { id = job.Id };
        }

        /// <summary>
        /// The active job's next task; null when no job runs or all its tasks are done.
        /// </summary>
        public JobVO.Task GetActiveTask()
        {
            var job = GetActiveJob();
            if (job == null) return null;
            var done = GetJobState(job).nr;
            // With 3 tasks, nr 2 gives Tasks[2], and nr 3 gives null.
            return done < job.TotalTasks ? job.Tasks[done] : null;
        }

        /// <summary>
        /// The app where the active task is done; the jobs app once every task is done.
        /// </summary>
        public SeldeTraettings GetActiveSeldeTraettings()
        {
            var task = GetActiveTask();
            if (task == null) return _allApps.ForHireApp;
            // Map location tasks, and any other type not listed, fall to the maps app through
            // default.
            switch (task.type)
            {
                case JobVO.JobTaskType.view_sword: return _allApps.SwordCollectionApp;
                case JobVO.JobTaskType.read_character_bio: return _allApps.ContactsApp;
                case JobVO.JobTaskType.watch_vlog:
                case JobVO.JobTaskType.watch_cyoa: return _allApps.VideosApp;
                default: return _allApps.MapsApp;
            }
        }

        public string GetTaskLabel(JobVO.Task task)
        {
            // The key is built from the enum name, for example "forhire_task_watch_vlog".
            return _localizer["forhire_task_" + task.type];
        }

        /// <summary>
        /// Each call resolves with no value once the server answers; a rejected request is passed
        /// on.
        /// </summary>
        public IPromise StartJob(PlayerJob job) { return ToPromise(_backendService.JobStart(job.Id)); }
        public IPromise StopJob(PlayerJob job) { return ToPromise(_backendService.JobStop(job.Id)); }
        public IPromise CompleteJob(PlayerJob job) { return ToPromise(_backendService.JobComplete(job.Id)); }

        public IPromise StopAllActiveJobs()
        {
            // The ids are copied first, so the set of jobs to stop is fixed before any request is
            // sent.
            var ids = _playerController.GetActiveJobs().Select(j => j.id).ToList();
            // Resolves once every stop request has resolved.
            return Promise.All(ids.Select(id => ToPromise(_backendService.JobStop(id))));
        }

        private static IPromise ToPromise(IPromise<EventsResponseVO> promise)
        {
            // Drops the server response so callers get a plain promise.
            return promise.Then(answer => Promise.Resolved());
        }

        private void CompleteTaskIfActive(JobVO.JobTaskType type, uint contentId)
        {
            var task = GetActiveTask();
            if (task == null || task.type != type) return;
            var isLocationTask = type == JobVO.JobTaskType.visit_map_location || type == JobVO.JobTaskType.explore_map_location;
            // Location tasks are matched on map_location_id, and all other task types on
            // content_item_id.
            if ((isLocationTask ? task.map_location_id : task.content_item_id) != contentId) return;

            // Not null, since a task was found for it above.
            var job = GetActiveJob();
            // Sends the new count of done tasks: with nr 1, the completed count becomes 2. Done
            // ends the promise chain.
            _backendService.JobCompleteTask(job.Id, GetJobState(job).nr + 1).Done();
        }

        private void HandleSwordViewed(Sword sword) { CompleteTaskIfActive(JobVO.JobTaskType.view_sword, sword.Id); }
        private void HandleCharacterViewed(Character character) { CompleteTaskIfActive(JobVO.JobTaskType.read_character_bio, character.Id); }
        /// <summary>
        /// This signal carries a bare location id rather than a location object.
        /// </summary>
        private void HandleLocationViewed(uint locationId) { CompleteTaskIfActive(JobVO.JobTaskType.visit_map_location, locationId); }
        private void HandleLocationExplored(MapLocation location) { CompleteTaskIfActive(JobVO.JobTaskType.explore_map_location, location.Id); }
        private void HandleVlogViewed(VlogVideo vlog) { CompleteTaskIfActive(JobVO.JobTaskType.watch_vlog, vlog.Id); }
        private void HandleEpisodeViewed(EpisodeVideo episode) { CompleteTaskIfActive(JobVO.JobTaskType.watch_cyoa, episode.Id); }
    }
}
