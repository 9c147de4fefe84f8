/*
 * GetTier returns the last tier in list order whose Level is at most the given level; with levels
 * 1, 5 and 10, level 7 gives tier 5. A level below the first tier still yields the first tier.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SeldeTra.BigBroccoliBashApp {
	public class BroccoTreeTiers : ScriptableObject {
		[SerializeField] List<BroccoTreeTier> _tiers = new List<BroccoTreeTier>();

		public BroccoTreeTier GetTier(int level) {
			BroccoTreeTier tier = _tiers[0];
			for (int i = 0; i < _tiers.Count; i++) {
				if (_tiers[i].Level > level) {
					break;
				} else {
					tier = _tiers[i];
				}
			}
			return tier;
		}
	}

	[System.Serializable]
	public class BroccoTreeTier {
		[SerializeField] int _level;
		[SerializeField] int _duration;
		[SerializeField] List<BroccoTreeItem> _powerUps = new List<BroccoTreeItem>(4);

		public int Level { get { return _level; } }
		public int Duration { get { return _duration; } }
		public List<BroccoTreeItem> PowerUps { get { return _powerUps; } }
	}
}
