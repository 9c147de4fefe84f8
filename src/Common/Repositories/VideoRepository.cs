/*
 * Holds the items synced for the episode content type, wraps each VideoVO in an EpisodeVideo, and
 * hands out the whole list.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
	public class VideoRepository : ContentRepository<VideoVO, EpisodeVideo>
	{
		[Inject]
		public VideoRepository(ContentManager contentManager) : base(contentManager)
		{
		}

		public override ContentType ContentType { get { return ContentType.episode; } }

		protected override EpisodeVideo Create(VideoVO vo)
		{
			return new EpisodeVideo(vo);
		}

		public IEnumerable<EpisodeVideo> GetAllEpisodes()
		{
			// The base's stored items are returned as they are, without any filtering.
			return _items;
		}
	}
}
