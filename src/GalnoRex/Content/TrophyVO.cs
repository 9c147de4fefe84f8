/*
 * A trophy as content: a condition type with a count, its level, image and hint, plus tags and id
 * lists of the swords, characters and map locations tied to it.
 */
using System.Collections.Generic;

namespace GalnoRex.Content
{
	public class TrophyVO : ContentItemVO
	{
		public ContentItem.TrophyType condition { get; set; }
		public int count { get; set; }
		public int level { get; set; }
		public string image { get; set; }
		public string unlock_hint { get; set; }
		public List<string> tags { get; set; } = new List<string>();
		public List<uint> swords { get; set; } = new List<uint>();
		public List<uint> characters { get; set; } = new List<uint>();
		public List<uint> map_locations { get; set; } = new List<uint>();
	}
}
