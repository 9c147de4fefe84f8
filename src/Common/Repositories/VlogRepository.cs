/*
 * Holds the items synced for the character_video content type, wraps each VlogVideoVO in a
 * VlogVideo, and hands out the whole list.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
	public class VlogRepository : ContentRepository<VlogVideoVO, VlogVideo>
	{
		[Inject]
		public VlogRepository(ContentManager contentManager) : base(contentManager)
		{
		}

		public override ContentType ContentType { get { return ContentType.character_video; } }

		protected override VlogVideo Create(VlogVideoVO vo)
		{
			return new VlogVideo(vo);
		}

		public IEnumerable<VlogVideo> GetVlogs()
		{
			// The base's stored items are returned as they are, without any filtering.
			return _items;
		}
	}
}
