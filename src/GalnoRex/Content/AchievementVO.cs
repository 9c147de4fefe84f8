/*
 * Adds an image and a sword_id to the shared content item fields.
 */
namespace GalnoRex.Content
{
	public class AchievementVO : ContentItemVO
	{
		public string image { get; set; }
		public uint sword_id { get; set; }
	}
}
