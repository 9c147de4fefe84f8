using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A chest; Shop marks the chests the shop may offer.
	/// </summary>
	public class RewardCollection : ContentEntity<RewardCollectionVO>
	{
		public RewardCollection(RewardCollectionVO vo) : base(vo)
		{
		}

		public int Level { get { return VO.level; } }
		public int Price { get { return VO.price; } }
		public bool Shop { get { return VO.shop; } }
	}
}
