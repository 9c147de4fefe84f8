/*
 * Reads one map location's images from its VO; StreetBackgrounds is the VO's own sequence, passed
 * through unchanged.
 */
using System.Collections.Generic;
using GalnoRex.Content;

namespace Common.Content
{
	public class MapLocation : ContentEntity<MapLocationVO>
	{
		public MapLocation(MapLocationVO vo) : base(vo)
		{
		}

		public string ImageUrl { get { return VO.image; } }
		public string LandmarkImage { get { return VO.landmark_image; } }
		public IEnumerable<string> StreetBackgrounds { get { return VO.street_backgrounds; } }
	}
}
