/*
 * Reads one sword's content fields from its VO, passing tags and related ids through unchanged. It
 * also checks the clock to tell whether the sword's sponsorship is running.
 */
using System;
using System.Collections.Generic;
using GalnoRex.Content;

namespace Common.Content
{
	public class Sword : ContentEntity<SwordVO>
	{
		public Sword(SwordVO vo) : base(vo)
		{
		}

		public string ImageUrl { get { return VO.image; } }
		public string BackgroundColor { get { return VO.background_color; } }
		public string ShieldColor { get { return VO.shield_color; } }
		public string UnlockHint { get { return VO.unlock_hint; } }
		public int Price { get { return VO.price; } }
		public SwordVO.OriginVO Origin { get { return VO.origin; } }
		public IEnumerable<string> Tags { get { return VO.tags; } }
		public IEnumerable<uint> RelatedCharacters { get { return VO.related_characters; } }
		public IEnumerable<uint> RelatedGames { get { return VO.related_games; } }
		public IEnumerable<uint> RelatedVideos { get { return VO.related_videos; } }

		/// <summary>
		/// True between the sponsorship start and end.
		/// </summary>
		public bool IsSponsorShipActive
		{
			get
			{
				// The time is read afresh on every get. Both ends are inclusive, so the property
				// is true at the exact start and end instants.
				var now = DateTimeOffset.Now;
				return VO.sponsorship_start <= now && now <= VO.sponsorship_end;
			}
		}
	}
}
