using System;
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using Common.Json;
using RSG;
using Zenject;

namespace GalnoRex.Content
{
	/// <summary>
	/// Fetches the content from the backend for every IContentSyncable that registered itself, and
	/// tells which items are published and allowed in the player's country.
	/// </summary>
	public class ContentManager : IContentItemFilter
	{
		private readonly BackendService _backendService;
		private readonly IJsonDeserializer _deserializer;
		private readonly ICountryDetector _countryDetector;
		private readonly List<IContentSyncable> _syncables = new List<IContentSyncable>();

		[Inject]
		public ContentManager(BackendService backendService, IJsonDeserializer deserializer, ICountryDetector countryDetector)
		{
			_backendService = backendService;
			_deserializer = deserializer;
			_countryDetector = countryDetector;
		}

		/// <summary>
		/// Repositories and the localizer register when they are built, so they must exist before
		/// SyncEarlyContent runs.
		/// </summary>
		public void Register(IContentSyncable syncable)
		{
			_syncables.Add(syncable);
		}

		/// <summary>
		/// Syncs every registered content type in parallel; rejects if one of them fails.
		/// </summary>
		public IPromise SyncEarlyContent()
		{
			return Promise.All(_syncables.Select(s => s.SyncContent(this)).ToArray());
		}

		public IPromise<List<T>> GetContent<T>(ContentType contentType) where T : IContentItemVO
		{
			var promise = new Promise<List<T>>();
			_backendService.GetContent(contentType)
				.Then(json => promise.Resolve(_deserializer.Deserialize<List<T>>(json)))
				.Catch(promise.Reject);
			return promise;
		}

		public bool Filter(IContentItemVO item)
		{
			if (item.publish_start > DateTimeOffset.Now)
			{
				return false;
			}
			return item.country_filter == null || item.country_filter.Allows(_countryDetector.LastDetectedCountryCode);
		}
	}
}
