using RSG;

namespace CalvaVan.Storage
{
	/// <summary>
	/// The cache of downloads kept between runs. Nothing in the project reads it, so PreCacheItems
	/// has nothing to list.
	/// </summary>
	public class DiskCache
	{
		public IPromise PreCacheItems()
		{
			return Promise.Resolved();
		}
	}
}
