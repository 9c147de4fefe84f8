namespace GalnoRex.Content
{
	/// <summary>
	/// An amount of one content item (or credits) handed out as a reward.
	/// </summary>
	public class RewardVO
	{
		public ContentType content_type { get; set; }
		public uint content_item_id { get; set; }
		public int amount { get; set; }
	}
}
