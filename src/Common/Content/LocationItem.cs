using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// An item hidden at a map location.
	/// </summary>
	public class LocationItem : ContentEntity<LocationItemVO>
	{
		public LocationItem(LocationItemVO vo) : base(vo)
		{
		}

		public string Image { get { return VO.image; } }
	}
}
