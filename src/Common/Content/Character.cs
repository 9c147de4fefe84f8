/*
 * Exposes one character's content as read-only properties, each read straight from the VO built by
 * the content sync. The related lists hold only ids; nothing here resolves them or checks that
 * they exist.
 */
using System.Collections.Generic;
using Common.Content.Vo;
using GalnoRex.Content;

namespace Common.Content
{
	public class Character : ContentEntity<CharacterVO>
	{
		public Character(CharacterVO vo) : base(vo)
		{
		}

		public string Bio { get { return VO.bio; } }
		public string ShortBio { get { return VO.short_bio; } }
		public string Alignment { get { return VO.alignment; } }
		public string Quote { get { return VO.quote; } }
		public string FullImage { get { return VO.full_image; } }
		public string ContactImage { get { return VO.contact_image; } }
		public string LockedContactImage { get { return VO.locked_contact_image; } }
		public string AlignmentImage { get { return VO.alignment_image; } }
		public bool HideInContactList { get { return VO.hide_in_contact_list; } }
		public bool Featured { get { return VO.featured; } }
		/// <summary>
		/// Hands out the VO's own list, so changes made through it change the VO.
		/// </summary>
		public IList<PolaroidVO> Polaroids { get { return VO.polaroids; } }
		public IEnumerable<uint> RelatedVideos { get { return VO.related_videos; } }
		public IEnumerable<uint> RelatedCharacters { get { return VO.related_characters; } }
		public IEnumerable<uint> RelatedLocations { get { return VO.related_map_locations; } }
	}
}
