/*
 * Keeps the synced chests. GetAllRewardCollections returns every chest, shop or not, as the
 * repository's own list, which each content sync clears and refills.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
	public class RewardCollectionRepository : ContentRepository<RewardCollectionVO, RewardCollection>
	{
		[Inject]
		public RewardCollectionRepository(ContentManager contentManager) : base(contentManager)
		{
		}

		public override ContentType ContentType { get { return ContentType.reward_collection; } }

		protected override RewardCollection Create(RewardCollectionVO vo)
		{
			return new RewardCollection(vo);
		}

		public IEnumerable<RewardCollection> GetAllRewardCollections()
		{
			return _items;
		}
	}
}
