/*
 * Keeps the synced chest skins. The base constructor registers the repository with the
 * ContentManager, and each sync replaces the whole list that GetAllSkins returns.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
	public class RewardCollectionSkinRepository : ContentRepository<RewardCollectionSkinVO, RewardCollectionSkin>
	{
		[Inject]
		public RewardCollectionSkinRepository(ContentManager contentManager) : base(contentManager)
		{
		}

		public override ContentType ContentType { get { return ContentType.reward_collection_skin; } }

		protected override RewardCollectionSkin Create(RewardCollectionSkinVO vo)
		{
			return new RewardCollectionSkin(vo);
		}

		public IEnumerable<RewardCollectionSkin> GetAllSkins()
		{
			return _items;
		}
	}
}
