using System.Collections.Generic;

namespace GalnoRex.Content
{
	/// <summary>
	/// A blacklist hides the item in the listed countries, a whitelist shows it only there.
	/// </summary>
	public class CountryFilter
	{
		public CountryFilterType type { get; set; }
		public List<string> countries { get; set; }

		public bool Allows(string countryCode)
		{
			switch (type)
			{
				case CountryFilterType.blacklist:
					return countries == null || !countries.Contains(countryCode);
				case CountryFilterType.whitelist:
					return countries != null && countries.Contains(countryCode);
				default:
					return true;
			}
		}
	}
}
