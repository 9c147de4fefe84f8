using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// An achievement earned with one sword.
	/// </summary>
	public class Achievement : ContentEntity<AchievementVO>
	{
		public Achievement(AchievementVO vo) : base(vo)
		{
		}

		public string ImageUrl { get { return VO.image; } }
		public uint SwordId { get { return VO.sword_id; } }
	}
}
