namespace Common.Content.Vo
{
	/// <summary>
	/// One gallery picture of a character.
	/// </summary>
	public class PolaroidVO
	{
		public string url { get; set; }
	}
}
