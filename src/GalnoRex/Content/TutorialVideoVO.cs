/*
 * A content item that names a tutorial video by its url.
 */
namespace GalnoRex.Content
{
	public class TutorialVideoVO : ContentItemVO
	{
		public string url { get; set; }
	}
}
