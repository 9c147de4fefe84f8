/*
 * Nests TrophyType inside the static ContentItem class, so it is written ContentItem.TrophyType.
 * Its members count up from 0 in declaration order, so collect_swords is 0.
 */
using GalnoRex.Content;

namespace GalnoRex.Content
{
	public static class ContentItem
	{
		/// <summary>
		/// Enumeration for all trophy types
		/// </summary>
		public enum TrophyType
		{
			collect_swords,
			collect_all_swords_with_tag,
			collect_swords_with_level,
			collect_specific_swords,
			meet_characters,
			meet_specific_characters,
			discover_map_locations,
			discover_specific_map_locations,
			complete_time_games,
			complete_jobs,
			watch_character_videos,
			watch_episodes,
			collect_daily_rewards,
			upgrade_reward_collections
		}
	}
}
