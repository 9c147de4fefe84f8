using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A tutorial movie; Url is relative to the uploads video folder.
	/// </summary>
	public class TutorialVideo : ContentEntity<TutorialVideoVO>
	{
		public TutorialVideo(TutorialVideoVO vo) : base(vo)
		{
		}

		public string Url { get { return VO.url; } }
	}
}
