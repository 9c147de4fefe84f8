/*
 * Content listing the skins of a reward collection. Each skin splits the chest into bottom, lock
 * and top images, with the top in a closed and an open form.
 */
using System.Collections.Generic;

namespace GalnoRex.Content
{
	public class RewardCollectionSkinVO : ContentItemVO
	{
		public List<Skin> skins { get; set; } = new List<Skin>();

		/// <summary>
		/// The images of one chest look.
		/// </summary>
		public class Skin
		{
			public string bottom_image { get; set; }
			public string lock_image { get; set; }
			public string top_closed_image { get; set; }
			public string top_open_image { get; set; }
		}
	}
}
