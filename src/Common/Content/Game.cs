using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// An outside game a sword links to.
	/// </summary>
	public class Game : ContentEntity<GameVO>
	{
		public Game(GameVO vo) : base(vo)
		{
		}

		public string Image { get { return VO.image; } }
		public string Url { get { return VO.url; } }
	}
}
