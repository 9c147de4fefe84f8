using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A content item built from the VO the content sync delivered.
	/// </summary>
	public abstract class ContentEntity<TVO> : IContentItem where TVO : ContentItemVO
	{
		protected ContentEntity(TVO vo)
		{
			VO = vo;
		}

		public TVO VO { get; private set; }
		public uint Id { get { return VO.id; } }
		public bool Locked { get { return VO.locked; } }
		public string Name { get { return VO.name; } }
		public string Description { get { return VO.description; } }
	}
}
