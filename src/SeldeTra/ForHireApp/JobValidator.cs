/*
 * Checks every player job against the loaded content once the app finishes initializing, and marks
 * a job invalid when it points at content that does not exist. The constructor subscribes to the
 * initialization signal and Dispose removes that subscription. Each collection is fetched once per
 * run and then searched by id for each reference. Jobs are only ever switched to invalid here;
 * none is set back to valid.
 */
using Common.Content;
using Common.Repositories;
using Common.Signals;
using GalnoRex.Content;
using System.Linq;
using Zenject;

namespace SeldeTra.ForHireApp
{
    public class JobValidator : System.IDisposable
    {
        private AppDidInitializeSignal _appDidInitializeSignal;
        private PlayerJobRepository _playerJobRepository;
        private CharacterRepository _characterRepository;
        private SwordRepository _swordRepository;
        private MapLocationRepository _locationRepository;
        private MapLocationItemRepository _locationItemRepository;
        private VlogRepository _vlogRepository;
        private VideoRepository _videoRepository;

        [Inject]
        public JobValidator(AppDidInitializeSignal appDidInitializeSignal, 
            PlayerJobRepository playerJobRepository,
            CharacterRepository characterRepository,
            SwordRepository swordRepository,
            MapLocationRepository locationRepository,
            MapLocationItemRepository locationItemRepository,
            VlogRepository vlogRepository,
            VideoRepository videoRepository)
        {
            _appDidInitializeSignal = appDidInitializeSignal;
            // Subscribing inside the constructor means validation runs on the next initialization
            // signal without any further call.
            _appDidInitializeSignal.Event += ValidateJobs;
            _playerJobRepository = playerJobRepository;
            _characterRepository = characterRepository;
            _swordRepository = swordRepository;
            _locationRepository = locationRepository;
            _locationItemRepository = locationItemRepository;
            _vlogRepository = vlogRepository;
            _videoRepository = videoRepository;
        }

        public void Dispose()
        {
            _appDidInitializeSignal.Event -= ValidateJobs;
        }

        /// <summary>
        /// Each reference check is a linear Any scan, so cost grows with jobs times tasks times
        /// collection size.
        /// </summary>
        private void ValidateJobs()
        {
            var playerJobs = _playerJobRepository.GetAllPlayerJobs();
            var characters = _characterRepository.GetAllCharacters();
            var swords = _swordRepository.GetAllSwords();
            var locations = _locationRepository.GetAllLocations();
            var locationItems = _locationItemRepository.GetAllLocationItems();
            var vlogs = _vlogRepository.GetVlogs();
            var episodes = _videoRepository.GetAllEpisodes();
        
            foreach (var job in playerJobs)
            {
                var characterMatch = characters.Any(character => character.Id == job.QuestGiver);
                // A missing quest giver marks the job invalid and skips all of its task checks.
                if(!characterMatch)
                {
                    job.IsValid = false;
                    continue;
                }
                
                // The loop does not stop at the first bad task, so every task is still checked,
                // though one failure is enough to leave the job invalid.
                foreach (var task in job.Tasks)
                {
                    switch(task.type)
                    {
                        // Each task type looks up content_item_id in its own collection, for
                        // example a view_sword task whose id is missing from the swords list
                        // invalidates the job.
                        case JobVO.JobTaskType.view_sword:
                            var swordMatch = swords.Any(s => s.Id == task.content_item_id);
                            if(!swordMatch)
                            {
                                job.IsValid = false;
                            }                           
                            break;
                        case JobVO.JobTaskType.read_character_bio:
                            var characterBioMatch = characters.Any(c => c.Id == task.content_item_id);
                            if(!characterBioMatch)
                            {
                                job.IsValid = false;
                            }
                            break;
                        // Both location task types share one check and match on map_location_id
                        // rather than content_item_id.
                        case JobVO.JobTaskType.visit_map_location:
                        case JobVO.JobTaskType.explore_map_location:
                            var mapLocationMatch = locations.Any(l => l.Id == task.map_location_id);
                            if(!mapLocationMatch)
                            {
                                job.IsValid = false;
                            }
                            break;
                        case JobVO.JobTaskType.find_map_location_item:
                            var mapLocationItemMatch = locationItems.Any(c => c.Id == task.content_item_id);
                            if(!mapLocationItemMatch)
                            {
                                job.IsValid = false;
                            }
                            break;
                        case JobVO.JobTaskType.watch_vlog:
                            var vlogMatch = vlogs.Any(l => l.Id == task.content_item_id);
                            if(!vlogMatch)
                            {
                                job.IsValid = false;
                            }
                            break;
                        case JobVO.JobTaskType.watch_cyoa:
                            var episodeMatch = episodes.Any(l => l.Id == task.content_item_id);
                            if(!episodeMatch)
                            {
                                job.IsValid = false;
                            }
                            break;
                        // Task types without a case pass unchecked and never invalidate a job.
                        default:
                            break;
                    }
                }
            }
        }
    }
}
