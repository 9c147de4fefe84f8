/*
 * Holds the tutorial videos that ContentManager syncs for the tutorial_video content type. It
 * wraps each TutorialVideoVO in a TutorialVideo and looks videos up by name.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
	public class TutorialVideoRepository : ContentRepository<TutorialVideoVO, TutorialVideo>
	{
		[Inject]
		public TutorialVideoRepository(ContentManager contentManager) : base(contentManager)
		{
		}

		public override ContentType ContentType { get { return ContentType.tutorial_video; } }

		protected override TutorialVideo Create(TutorialVideoVO vo)
		{
			return new TutorialVideo(vo);
		}

		/// <summary>
		/// The tutorial video with this name ("start", "end"), or null.
		/// </summary>
		public TutorialVideo GetTutorialVideo(string name)
		{
			// The first match wins when several share a name; an empty list or no match gives
			// null.
			return _items.FirstOrDefault(v => v.Name == name);
		}
	}
}
