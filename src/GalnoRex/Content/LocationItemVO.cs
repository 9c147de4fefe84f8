/*
 * A content item that adds one image to the base fields.
 */
namespace GalnoRex.Content
{
	public class LocationItemVO : ContentItemVO
	{
		public string image { get; set; }
	}
}
