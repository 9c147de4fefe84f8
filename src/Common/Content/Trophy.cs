/*
 * Wraps a trophy's condition, target count and linked ids from its VO. It adds a progress value
 * that lives only on this object and is set from outside through SetProgress.
 */
using System.Collections.Generic;
using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A trophy and the player's progress towards it, from 0 to 1.
	/// </summary>
	public class Trophy : ContentEntity<TrophyVO>
	{
		public Trophy(TrophyVO vo) : base(vo)
		{
		}

		public ContentItem.TrophyType Condition { get { return VO.condition; } }
		public int Count { get { return VO.count; } }
		public int Level { get { return VO.level; } }
		public string ImageUrl { get { return VO.image; } }
		public string UnlockHint { get { return VO.unlock_hint; } }
		public IEnumerable<string> Tags { get { return VO.tags; } }
		/// <summary>
		/// The id lists are the VO's own lists, so edits made through them change the VO.
		/// </summary>
		public List<uint> Swords { get { return VO.swords; } }
		public List<uint> Characters { get { return VO.characters; } }
		public List<uint> MapLocations { get { return VO.map_locations; } }

		public float Progress { get; private set; }

		/// <summary>
		/// Stores the value as given, with no clamping to the 0 to 1 range.
		/// </summary>
		public void SetProgress(float progress)
		{
			Progress = progress;
		}
	}
}
