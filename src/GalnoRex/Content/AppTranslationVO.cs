/*
 * A content item that pairs a key string with a value string.
 */
namespace GalnoRex.Content
{
	public class AppTranslationVO : ContentItemVO
	{
		public string key { get; set; }
		public string value { get; set; }
	}
}
