using System.Collections.Generic;

namespace GalnoRex
{
    /// <summary>
    /// The player's state as the server sends it on login; backend events change it afterwards.
    /// </summary>
    public class PlayerStateVO
    {
        public string userName;
        public int credits;
        public List<SwordState> swords = new List<SwordState>();
        public List<ContentUnlock> unlocks = new List<ContentUnlock>();
        public List<JobState> activeJobs = new List<JobState>();
        public List<uint> completedJobs = new List<uint>();
        public List<uint> completedTimeGames = new List<uint>();
        public List<uint> trophies = new List<uint>();
        public List<uint> achievements = new List<uint>();
        public int dailyRewardCount;
        public bool dailyRewardAvailable;
        public List<CooldownState> cooldowns = new List<CooldownState>();

        /// <summary>
        /// xp is the sum of the amounts unlocked; level is 1 to 5.
        /// </summary>
        public class SwordState { public uint id; public int xp; public int level; }

        /// <summary>
        /// type is a GalnoRex.Content.ContentType name, e.g. "character".
        /// </summary>
        public class ContentUnlock { public uint id; public string type; }

        /// <summary>
        /// nr counts the tasks done.
        /// </summary>
        public class JobState { public uint id; public int nr; }

        /// <summary>
        /// duration is the seconds left.
        /// </summary>
        public class CooldownState { public uint id; public int duration; }
    }
}
