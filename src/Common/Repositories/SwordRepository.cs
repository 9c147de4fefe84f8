using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
	public class SwordRepository : ContentRepository<SwordVO, Sword>
	{
		[Inject]
		public SwordRepository(ContentManager contentManager) : base(contentManager)
		{
		}

		public override ContentType ContentType { get { return ContentType.sword; } }

		protected override Sword Create(SwordVO vo)
		{
			return new Sword(vo);
		}

		public IEnumerable<Sword> GetAllSwords()
		{
			return _items;
		}

		public Sword GetSwordById(uint id)
		{
			return GetById(id);
		}

		/// <summary>
		/// The swords whose name contains the filter text, ignoring case; all swords for an empty
		/// filter.
		/// </summary>
		public IEnumerable<Sword> GetFilteredSwords(string filter)
		{
			if (string.IsNullOrEmpty(filter))
			{
				return _items;
			}
			return _items.Where(s => s.Name.IndexOf(filter, System.StringComparison.OrdinalIgnoreCase) >= 0);
		}

		/// <summary>
		/// The swords a player can win by watching an ad.
		/// </summary>
		public IEnumerable<Sword> GetAdSwords()
		{
			return _items.Where(s => s.VO.ad);
		}

		public IEnumerable<Sword> GetShoppableSwords()
		{
			return _items.Where(s => s.VO.shop);
		}
	}
}
