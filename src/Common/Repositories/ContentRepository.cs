using System.Collections.Generic;
using System.Linq;
using GalnoRex.Content;
using RSG;

namespace Common.Repositories
{
	/// <summary>
	/// Holds the items of one content type. The repository signs up with the ContentManager when it
	/// is built, and the content sync fills it; every getter hands out the same item objects.
	/// </summary>
	public abstract class ContentRepository<TVO, T> : IContentSyncable where TVO : ContentItemVO where T : class, IContentItem
	{
		protected readonly List<T> _items = new List<T>();
		protected readonly ContentManager _contentManager;

		protected ContentRepository(ContentManager contentManager)
		{
			_contentManager = contentManager;
			contentManager.Register(this);
		}

		public abstract ContentType ContentType { get; }

		protected abstract T Create(TVO vo);

		public IPromise SyncContent(ContentManager contentManager)
		{
			return contentManager.GetContent<TVO>(ContentType).Then(vos =>
			{
				_items.Clear();
				_items.AddRange(vos.Select(Create));
				return Promise.Resolved();
			});
		}

		protected T GetById(uint id)
		{
			return _items.FirstOrDefault(item => item.Id == id);
		}
	}
}
