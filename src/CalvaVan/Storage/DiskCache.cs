using System.Collections.Generic;
using System.IO;
using RSG;

namespace CalvaVan.Storage
{
	/// <summary>
	/// The folder where downloads are kept between runs. PreCacheItems makes sure the folder exists
	/// and lists the files already in it.
	/// </summary>
	public class DiskCache
	{
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "GalnoRexCache");
		private readonly HashSet<string> _cachedItems = new HashSet<string>();

		public IPromise PreCacheItems()
		{
			Directory.CreateDirectory(_folder);
			foreach (var file in Directory.GetFiles(_folder))
			{
				_cachedItems.Add(Path.GetFileName(file));
			}
			return Promise.Resolved();
		}
	}
}
