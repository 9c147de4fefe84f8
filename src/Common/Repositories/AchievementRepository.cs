/*
 * Keeps the synced achievements, which the base class rebuilds on each content sync.
 * GetAllAchievements hands out the live list, which stays empty until the first sync finishes.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
	public class AchievementRepository : ContentRepository<AchievementVO, Achievement>
	{
		[Inject]
		public AchievementRepository(ContentManager contentManager) : base(contentManager)
		{
		}

		public override ContentType ContentType { get { return ContentType.achievement; } }

		protected override Achievement Create(AchievementVO vo)
		{
			return new Achievement(vo);
		}

		public IEnumerable<Achievement> GetAllAchievements()
		{
			return _items;
		}
	}
}
