/*
 * Reads one episode video's fields from its VO. Title repeats the inherited Name, since both read
 * the VO's name. Related swords and reward combinations are passed through unchanged.
 */
using System.Collections.Generic;
using GalnoRex.Content;

namespace Common.Content
{
	public class EpisodeVideo : ContentEntity<VideoVO>
	{
		public EpisodeVideo(VideoVO vo) : base(vo)
		{
		}

		public string Title { get { return VO.name; } }
		public int Season { get { return VO.season; } }
		public int Episode { get { return VO.episode; } }
		public string ThumbnailUrl { get { return VO.thumbnail; } }
		public IEnumerable<uint> RelatedSwords { get { return VO.related_swords; } }
		public IEnumerable<VideoVO.RewardCombination> RewardCombinations { get { return VO.reward_combinations; } }
	}
}
