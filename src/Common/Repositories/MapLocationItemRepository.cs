/*
 * Keeps the items hidden at map locations, replaced wholesale on each content sync.
 * GetAllLocationItems returns the live list, so a caller enumerating it later sees the latest
 * sync's items.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
	public class MapLocationItemRepository : ContentRepository<LocationItemVO, LocationItem>
	{
		[Inject]
		public MapLocationItemRepository(ContentManager contentManager) : base(contentManager)
		{
		}

		public override ContentType ContentType { get { return ContentType.map_location_item; } }

		protected override LocationItem Create(LocationItemVO vo)
		{
			return new LocationItem(vo);
		}

		public IEnumerable<LocationItem> GetAllLocationItems()
		{
			return _items;
		}
	}
}
