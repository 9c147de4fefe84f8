/*
 * Passes a chest's skin list through from its VO; only the Skin entries and the inherited fields
 * are exposed.
 */
using System.Collections.Generic;
using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// The looks of a chest.
	/// </summary>
	public class RewardCollectionSkin : ContentEntity<RewardCollectionSkinVO>
	{
		public RewardCollectionSkin(RewardCollectionSkinVO vo) : base(vo)
		{
		}

		public IEnumerable<RewardCollectionSkinVO.Skin> Skins { get { return VO.skins; } }
	}
}
