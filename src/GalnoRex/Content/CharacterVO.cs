/*
 * Holds one character's content: texts, image fields and two flags, plus lists of ids that link to
 * related videos, characters and map locations.
 */
using System.Collections.Generic;
using Common.Content.Vo;

namespace GalnoRex.Content
{
	public class CharacterVO : ContentItemVO
	{
		public string bio { get; set; }
		public string short_bio { get; set; }
		public string alignment { get; set; }
		public string quote { get; set; }
		public string full_image { get; set; }
		public string contact_image { get; set; }
		public string locked_contact_image { get; set; }
		public string alignment_image { get; set; }
		public bool hide_in_contact_list { get; set; }
		public bool featured { get; set; }
		/// <summary>
		/// The lists start empty, so an instance that never has them set holds empty lists rather
		/// than null.
		/// </summary>
		public List<PolaroidVO> polaroids { get; set; } = new List<PolaroidVO>();
		public List<uint> related_videos { get; set; } = new List<uint>();
		public List<uint> related_characters { get; set; } = new List<uint>();
		public List<uint> related_map_locations { get; set; } = new List<uint>();
	}
}
