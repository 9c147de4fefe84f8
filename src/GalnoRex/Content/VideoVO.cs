using System.Collections.Generic;

namespace GalnoRex.Content
{
	/// <summary>
	/// An episode; each reward combination pays out for one set of sword choices.
	/// </summary>
	public class VideoVO : ContentItemVO
	{
		public int season { get; set; }
		public int episode { get; set; }
		public string thumbnail { get; set; }
		public List<uint> related_swords { get; set; } = new List<uint>();
		public List<RewardCombination> reward_combinations { get; set; } = new List<RewardCombination>();

		public class RewardCombination
		{
			public List<uint> swords { get; set; } = new List<uint>();
			public List<RewardVO> rewards { get; set; } = new List<RewardVO>();
		}
	}
}
