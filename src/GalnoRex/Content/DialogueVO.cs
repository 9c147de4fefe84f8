namespace GalnoRex.Content
{
	/// <summary>
	/// One line a character says; tag names the voice clip.
	/// </summary>
	public class DialogueVO
	{
		public uint characterId { get; set; }
		public string text { get; set; }
		public string tag { get; set; }
	}
}
