/*
 * A content item for a game, with an image and a url.
 */
namespace GalnoRex.Content
{
	public class GameVO : ContentItemVO
	{
		public string image { get; set; }
		public string url { get; set; }
	}
}
