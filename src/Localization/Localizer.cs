using System.Collections.Generic;
using GalnoRex.Content;
using RSG;
using Zenject;

namespace Localization
{
	/// <summary>
	/// The app's texts by key, filled from the app_translation content. A missing key reads as the
	/// key itself.
	/// </summary>
	public class Localizer : IContentSyncable
	{
		private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

		[Inject]
		public Localizer(ContentManager contentManager)
		{
			contentManager.Register(this);
		}

		public ContentType ContentType { get { return ContentType.app_translation; } }

		public string this[string key]
		{
			get { return HasKey(key) ? _texts[key] : key; }
		}

		public bool HasKey(string key)
		{
			return _texts.ContainsKey(key);
		}

		public IPromise SyncContent(ContentManager contentManager)
		{
			return contentManager.GetContent<AppTranslationVO>(ContentType).Then(translations =>
			{
				_texts.Clear();
				foreach (var translation in translations)
				{
					_texts[translation.key] = translation.value;
				}
				return Promise.Resolved();
			});
		}
	}
}
