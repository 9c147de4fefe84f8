/*
 * A vlog video as content: its thumbnail and url.
 */
namespace GalnoRex.Content
{
	public class VlogVideoVO : ContentItemVO
	{
		public string thumbnail { get; set; }
		public string url { get; set; }
	}
}
