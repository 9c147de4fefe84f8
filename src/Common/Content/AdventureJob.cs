using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A timed job the player sends swords on; Duration is in seconds.
	/// </summary>
	public class AdventureJob : ContentEntity<AdventureJobVO>
	{
		public AdventureJob(AdventureJobVO vo) : base(vo)
		{
		}

		public int Duration { get { return VO.duration; } }
	}
}
