/*
 * Holds the string identifiers for game commands, so callers share one spelling instead of
 * repeating string literals. Every value is the constant's name written in lower case with hyphens
 * between words, for example JobCompleteTask becomes "job-complete-task". A command is therefore
 * matched by this exact text, and changing one character makes it a different command string.
 */
namespace GalnoRex
{
    public static class Commands
    {
        public const string StoryCreate = "story-create";
        public const string EpisodeIdentify = "episode-identify";
        public const string CharacterMeet = "character-meet";
        public const string CharacterVideoWatch = "character-video-watch";
        public const string MapLocationVisit = "map-location-visit";
        public const string SwordExternalUnlock = "sword-external-unlock";
        /// <summary>
        /// The Buy constants share the "buy-" prefix, followed by the kind of content being bought.
        /// </summary>
        public const string BuyContentItem = "buy-content-item";
        public const string BuySword = "buy-sword";
        public const string BuyRewardCollection = "buy-reward-collection";
        public const string BuyRewardCollectionUpgrade = "buy-reward-collection-upgrade";
        /// <summary>
        /// Job and time game commands use the verbs complete, start and stop; jobs add a separate
        /// task-level completion.
        /// </summary>
        public const string JobComplete = "job-complete";
        public const string JobCompleteTask = "job-complete-task";
        public const string JobStart = "job-start";
        public const string JobStop = "job-stop";
        public const string RewardCollectionOpen = "reward-collection-open";
        public const string TimeGameComplete = "time-game-complete";
        public const string TimeGameStart = "time-game-start";
        public const string TimeGameStop = "time-game-stop";
        /// <summary>
        /// Time games and community games each have two shorten variants, ending in "-with-ad" and
        /// "-with-credits".
        /// </summary>
        public const string TimeGameShortenWithAd = "time-game-shorten-with-ad";
        public const string TimeGameShortenWithCredits = "time-game-shorten-with-credits";
        public const string CommunityGameStart = "community-game-start";
        public const string CommunityGameShortenWithAd = "community-game-shorten-with-ad";
        public const string CommunityGameShortenWithCredits = "community-game-shorten-with-credits";
        public const string CommunityGameComplete = "community-game-complete";
        public const string DailyRewardGet = "daily-reward-get";
        /// <summary>
        /// The FromAd constants all start with "get-" and end with "-from-ad".
        /// </summary>
        public const string GetCreditsFromAd = "get-credits-from-ad";
        public const string GetSwordFromAd = "get-sword-from-ad";
        public const string GetRewardCollectionUpgradeFromAd = "get-reward-collection-upgrade-from-ad";
        public const string UnlockTrophy = "unlock-trophy";
        public const string UnlockAchievement = "unlock-achievement";
    }
}
