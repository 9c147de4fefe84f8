using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A spray that lifts a chest to Level.
	/// </summary>
	public class RewardCollectionUpgrade : ContentEntity<RewardCollectionUpgradeVO>
	{
		public RewardCollectionUpgrade(RewardCollectionUpgradeVO vo) : base(vo)
		{
		}

		public int Level { get { return VO.level; } }
		public int Price { get { return VO.price; } }
	}
}
