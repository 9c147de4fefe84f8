/*
 * Keeps the synced trophies. Each sync builds new Trophy objects, so any progress set through
 * SetProgress is lost whenever the content syncs again.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
	public class TrophyRepository : ContentRepository<TrophyVO, Trophy>
	{
		[Inject]
		public TrophyRepository(ContentManager contentManager) : base(contentManager)
		{
		}

		public override ContentType ContentType { get { return ContentType.trophy; } }

		protected override Trophy Create(TrophyVO vo)
		{
			return new Trophy(vo);
		}

		public IEnumerable<Trophy> GetAllTrophies()
		{
			return _items;
		}
	}
}
