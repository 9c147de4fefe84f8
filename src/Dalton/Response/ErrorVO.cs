namespace Dalton.Response
{
	/// <summary>
	/// A Dalton error; error is a code that may also be a localization key.
	/// </summary>
	public class ErrorVO
	{
		public Error error { get; set; }

		public class Error
		{
			public string error { get; set; }
			public string message { get; set; }
		}
	}
}
