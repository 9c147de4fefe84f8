/*
 * A reward collection as content: its level, price and shop flag.
 */
namespace GalnoRex.Content
{
	public class RewardCollectionVO : ContentItemVO
	{
		public int level { get; set; }
		public int price { get; set; }
		public bool shop { get; set; }
	}
}
