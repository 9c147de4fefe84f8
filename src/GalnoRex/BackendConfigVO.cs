namespace GalnoRex
{
	/// <summary>
	/// The backend's configuration: the lowest app version it accepts and its base URLs.
	/// </summary>
	public class BackendConfigVO
	{
		public int AppVersion { get; set; }
		public UrlsVO Urls { get; set; }

		public class UrlsVO
		{
			public string base_url_uploads { get; set; }
		}
	}
}
