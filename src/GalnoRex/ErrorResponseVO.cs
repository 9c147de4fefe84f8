namespace GalnoRex
{
	/// <summary>
	/// The body of a failed backend call.
	/// </summary>
	public class ErrorResponseVO
	{
		public string message { get; set; }
	}
}
