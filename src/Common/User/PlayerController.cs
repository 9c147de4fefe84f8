/*
 * Every query reads the shared Player's current PlayerState through State, so a state set on the
 * Player later is seen by the next call. Nothing here changes the state;
 * BackendEventResponseHandler does that.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex;
using GalnoRex.Content;

namespace Common.User
{
    /// <summary>
    /// Answers questions about the signed-in player's state: what is unlocked, sword levels, jobs,
    /// trophies and the daily reward.
    /// </summary>
    public class PlayerController
    {
        private readonly Player _player;

        public PlayerController(Player player)
        {
            _player = player;
        }

        /// <summary>
        /// Read on each access rather than kept, because PlayerState has a public setter and can be
        /// replaced.
        /// </summary>
        private PlayerStateVO State { get { return _player.PlayerState; } }

        /// <summary>
        /// Content that is not locked is always available; locked content needs an unlock of its
        /// type, and a sword needs to be owned.
        /// </summary>
        public bool IsItemUnlocked(IContentItem item)
        {
            if (!item.Locked) return true;
            // A locked sword ignores the unlock list: any entry for it in State.swords counts,
            // whatever its level.
            if (item is Sword) return GetSword(item.Id) != null;

            // The unlock must match both the id and the enum's name as a string. For example, a
            // locked MapLocation with id 7 needs an unlock with id 7 and type "map_location". An
            // item of an unmapped class is compared against "Unknown".
            var type = GetContentType(item).ToString();
            return State.unlocks.Any(u => u.id == item.Id && u.type == type);
        }

        public float GetLevelOfSword(uint swordId)
        {
            var sword = GetSword(swordId);
            // A sword the player does not own reads as level 0, below the level 1 that a newly
            // added sword gets from BackendEventResponseHandler.
            return sword != null ? sword.level : 0;
        }

        public int GetXpOfSword(uint swordId)
        {
            var sword = GetSword(swordId);
            return sword != null ? sword.xp : 0;
        }

        public IEnumerable<PlayerStateVO.JobState> GetActiveJobs() { return State.activeJobs; }
        public IEnumerable<uint> GetCompletedJobs() { return State.completedJobs; }
        public IEnumerable<uint> GetCompletedTimeGames() { return State.completedTimeGames; }
        public int GetDailyRewardCount() { return State.dailyRewardCount; }
        public bool IsEligibleForDailyReward() { return State.dailyRewardAvailable; }
        public bool IsTrophyUnlocked(uint trophyId) { return State.trophies.Contains(trophyId); }
        public bool IsAchievementUnlocked(uint achievementId) { return State.achievements.Contains(achievementId); }

        private PlayerStateVO.SwordState GetSword(uint swordId)
        {
            // Gives null when the player owns no sword with that id.
            return State.swords.FirstOrDefault(s => s.id == swordId);
        }

        /// <summary>
        /// Maps the item's runtime class to the ContentType whose name unlock entries carry in
        /// their type field.
        /// </summary>
        private static ContentType GetContentType(IContentItem item)
        {
            if (item is Character) return ContentType.character;
            if (item is VlogVideo) return ContentType.character_video;
            if (item is EpisodeVideo) return ContentType.episode;
            if (item is MapLocation) return ContentType.map_location;
            if (item is LocationItem) return ContentType.map_location_item;
            return ContentType.Unknown;
        }
    }
}
