/*
 * Turns each trophy's condition into a progress fraction between 0 and 1. Some conditions are
 * computed from sword, player and repository data. Others come from four id sets that this class
 * records and saves to the profile as trophySaves.json. ResetSaves must run before any Set method
 * or any save-based condition, because _save stays null until then. Each Set call adds an id and
 * writes the whole save at once.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using Common.User;
using GalnoRex.Content;
using UnityEngine;
using ProfileManager = Common.User.ProfileManager;
using Common.Repositories;
using CalvaVan.SeldeTra.SwordCollectionApp;
using Zenject;

namespace SeldeTra.TrophiesApp
{
	public sealed class TrophyCondition
	{
		//save
		private const string _saveIdentifier = "trophySaves.json";
		/// <summary>
		/// Only ResetSaves assigns this, and it is null before that first call.
		/// </summary>
		private TrophySave _save;

		//external
		private readonly PlayerController _playerController;
		private readonly SwordRepository _swordRepository;
		private readonly SwordAppController _swordAppController;
		private readonly ProfileManager _profileManager;

		[Inject]
		public TrophyCondition(PlayerController playerController, SwordRepository swordRepository, SwordAppController swordAppController, ProfileManager profileManager)
		{
			_playerController = playerController;
			_swordRepository = swordRepository;
			_swordAppController = swordAppController;
			_profileManager = profileManager;
		}
		
		//// Save Stuff ////////////////////////////
		public void ResetSaves()
		{
			// Loads the stored save, or starts a new one with empty sets if the profile returns
			// null.
			_save = _profileManager.ReadFromProfile<TrophySave>(_saveIdentifier) ?? new TrophySave();
		}

		public void SetLocation(uint id)
		{
			// Because the sets are HashSets, a repeated id leaves the count unchanged, though the
			// save is still written.
			_save.VisitedLocations.Add(id);
			Save();
		}
		
		public void SetCharacter(uint id)
		{
			_save.CharactersMet.Add(id);
			Save();
		}
		
		public void SetVlog(uint id)
		{
			_save.VlogsSeen.Add(id);
			Save();
		}
		
		public void SetVideo(uint id)
		{
			_save.VideosSeen.Add(id);
			Save();
		}
		
		
		
		//// Trophy Stuff ////////////////////////////
		public float GetProgress(Trophy trophy)
		{
			// Delegates directly, so both methods always return the same value.
			return GetConditionProgress(trophy);
		}

		public float GetConditionProgress(Trophy trophy)
		{
			float progress = 0;
			
			switch (trophy.Condition)
			{
				case ContentItem.TrophyType.collect_swords:
					// The progress variable is a float, so division is not integer division. For
					// example, 3 owned swords against a Count of 5 give 0.6, and 7 against 5 clamp
					// to 1.
					progress = _swordAppController.GetOwnedSwords().Count();
					return Mathf.Clamp01(progress / trophy.Count);
				
				case ContentItem.TrophyType.collect_all_swords_with_tag:
					// Selects swords sharing at least one tag with the trophy, and progress is the
					// unlocked share of that group. For example, 3 unlocked out of 6 matching
					// gives 0.5.
					var swords = _swordRepository.GetAllSwords()
											.Where(s => s.Tags.Intersect(trophy.Tags).Any());
					
					progress = swords.Count(sword => _playerController.IsItemUnlocked(sword));
					return Mathf.Clamp01(progress / swords.Count());
				
				case ContentItem.TrophyType.collect_swords_with_level:
					// Counts owned swords at or above the trophy's level.
					progress = _swordAppController.GetOwnedSwords().Count(s => _playerController.GetLevelOfSword(s.Id) >= trophy.Level);
					return Mathf.Clamp01(progress / trophy.Count);
				
				case ContentItem.TrophyType.collect_specific_swords:
					progress =  trophy.Swords.Count(s => _playerController.IsItemUnlocked(_swordRepository.GetSwordById(s)));
					return Mathf.Clamp01(progress / trophy.Swords.Count);
				
				case ContentItem.TrophyType.meet_characters:
					progress = _save.CharactersMet.Count;
					return Mathf.Clamp01(progress / trophy.Count);
				
				case ContentItem.TrophyType.meet_specific_characters:
					// The fraction of the trophy's listed characters that are in the met set. For
					// example, 2 of 4 gives 0.5.
					progress = trophy.Characters.Count(id => _save.CharactersMet.Contains(id));
					return Mathf.Clamp01(progress / trophy.Characters.Count);
				
				case ContentItem.TrophyType.discover_map_locations:
					progress = _save.VisitedLocations.Count;
					return Mathf.Clamp01(progress / trophy.Count);
				
				case ContentItem.TrophyType.discover_specific_map_locations:
					// Counts visited ids that appear in the trophy's list, so visits elsewhere add
					// nothing.
					progress = _save.VisitedLocations.Count(id => trophy.MapLocations.Contains(id));
					return Mathf.Clamp01(progress / trophy.MapLocations.Count);
				
				case ContentItem.TrophyType.complete_time_games:
					progress = _playerController.GetCompletedTimeGames().Count();
					return Mathf.Clamp01(progress / trophy.Count);
				
				case ContentItem.TrophyType.complete_jobs:
					progress = _playerController.GetCompletedJobs().Count();
					return Mathf.Clamp01(progress / trophy.Count);
				
				case ContentItem.TrophyType.watch_character_videos:
					progress = _save.VlogsSeen.Count;
					return Mathf.Clamp01(progress / trophy.Count);
				
				case ContentItem.TrophyType.watch_episodes:
					progress = _save.VideosSeen.Count;
					return Mathf.Clamp01(progress / trophy.Count);
				
				case ContentItem.TrophyType.collect_daily_rewards:
					progress = _playerController.GetDailyRewardCount();
					return Mathf.Clamp01(progress / trophy.Count);
				
				case ContentItem.TrophyType.upgrade_reward_collections:
					// This condition always reports no progress.
					return 0;
				
				default:
					// Unknown conditions are logged and fall through to return 0.
					Debug.LogFormat("TrophyCondition {0} not found", trophy.Condition);
					break;
			}
			
			return 0;
		}
		
		
		
		//// Internals ////////////////////////////
		private void Save()
		{
			// Writes the full save object each time, not only the id just added.
			_profileManager.WriteToProfile(_save, _saveIdentifier);
		}
	}

	
	[System.Serializable]
	internal class TrophySave
	{
		public HashSet<uint> VisitedLocations { get; set; }
		public HashSet<uint> CharactersMet { get; set; }
		public HashSet<uint> VlogsSeen { get; set; }
		public HashSet<uint> VideosSeen { get; set; }

		/// <summary>
		/// The constructor fills every set, so a new save never holds null collections.
		/// </summary>
		public TrophySave()
		{
			VisitedLocations = new HashSet<uint>();
			CharactersMet = new HashSet<uint>();
			VlogsSeen = new HashSet<uint>();
			VideosSeen = new HashSet<uint>();
		}
	}
}
