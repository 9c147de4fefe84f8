/*
 * A content item that gives an upgrade's level and price.
 */
namespace GalnoRex.Content
{
	public class RewardCollectionUpgradeVO : ContentItemVO
	{
		public int level { get; set; }
		public int price { get; set; }
	}
}
