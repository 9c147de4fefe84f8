/*
 * Serializable settings for one prefab pool and its preload count.
 */
using UnityEngine;

namespace CalvaVan.Utils
{
	[System.Serializable]
	public class Pool
	{
		public GameObject Prefab;
		public int PreloadAmount;

		public bool IsParticleSystem;

		public bool IsRecyclingParticles;

		public bool IsFolded;
	}
}
