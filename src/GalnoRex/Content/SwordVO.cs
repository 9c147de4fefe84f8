/*
 * A sword as content: its look, price and unlock hint, an optional sponsorship window, its origin,
 * and id lists linking it to characters, games and videos.
 */
using System;
using System.Collections.Generic;

namespace GalnoRex.Content
{
	public class SwordVO : ContentItemVO
	{
		public string image { get; set; }
		public string background_color { get; set; }
		public string shield_color { get; set; }
		public string unlock_hint { get; set; }
		public int price { get; set; }
		public bool shop { get; set; }
		public bool ad { get; set; }
		/// <summary>
		/// Either bound may be null when unset. DateTimeOffset keeps the offset from UTC with the
		/// time.
		/// </summary>
		public DateTimeOffset? sponsorship_start { get; set; }
		public DateTimeOffset? sponsorship_end { get; set; }
		public OriginVO origin { get; set; }
		public List<string> tags { get; set; } = new List<string>();
		public List<uint> related_characters { get; set; } = new List<uint>();
		public List<uint> related_games { get; set; } = new List<uint>();
		public List<uint> related_videos { get; set; } = new List<uint>();

		/// <summary>
		/// Where the sword comes from, told with its own name, description and image.
		/// </summary>
		public class OriginVO
		{
			public string name { get; set; }
			public string description { get; set; }
			public string image { get; set; }
		}
	}
}
