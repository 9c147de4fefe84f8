/*
 * Reads one vlog video's title, thumbnail and url from its VO; Title and Name both read the VO's
 * name.
 */
using GalnoRex.Content;

namespace Common.Content
{
	public class VlogVideo : ContentEntity<VlogVideoVO>
	{
		public VlogVideo(VlogVideoVO vo) : base(vo)
		{
		}

		public string Title { get { return VO.name; } }
		public string ThumbnailUrl { get { return VO.thumbnail; } }
		public string Url { get { return VO.url; } }
	}
}
