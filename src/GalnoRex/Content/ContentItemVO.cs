using System;

namespace GalnoRex.Content
{
	/// <summary>
	/// The fields every content item carries, as the content JSON names them.
	/// </summary>
	public abstract class ContentItemVO : IContentItemVO
	{
		public uint id { get; set; }
		public string name { get; set; }
		public string description { get; set; }
		public bool locked { get; set; }
		public int? cool_down { get; set; }
		public CountryFilter country_filter { get; set; }
		public DateTimeOffset? publish_start { get; set; }
	}
}
