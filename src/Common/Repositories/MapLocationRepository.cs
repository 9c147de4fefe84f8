/*
 * Keeps the synced map locations. GetAllLocations hands out the repository's own list, which is
 * empty before the first sync and is cleared and refilled by each later one.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
	public class MapLocationRepository : ContentRepository<MapLocationVO, MapLocation>
	{
		[Inject]
		public MapLocationRepository(ContentManager contentManager) : base(contentManager)
		{
		}

		public override ContentType ContentType { get { return ContentType.map_location; } }

		protected override MapLocation Create(MapLocationVO vo)
		{
			return new MapLocation(vo);
		}

		public IEnumerable<MapLocation> GetAllLocations()
		{
			return _items;
		}
	}
}
