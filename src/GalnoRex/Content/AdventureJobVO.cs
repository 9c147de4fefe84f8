/*
 * A content item whose only extra field is an integer duration.
 */
namespace GalnoRex.Content
{
	public class AdventureJobVO : ContentItemVO
	{
		public int duration { get; set; }
	}
}
