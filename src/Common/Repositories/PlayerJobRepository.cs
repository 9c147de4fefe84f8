/*
 * Keeps the synced player jobs for listing and lookup by id. Both return the same job objects, so
 * IsValid set on one is seen through every getter until the next sync rebuilds them.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
	public class PlayerJobRepository : ContentRepository<JobVO, PlayerJob>
	{
		[Inject]
		public PlayerJobRepository(ContentManager contentManager) : base(contentManager)
		{
		}

		public override ContentType ContentType { get { return ContentType.job; } }

		protected override PlayerJob Create(JobVO vo)
		{
			return new PlayerJob(vo);
		}

		/// <summary>
		/// Searched on every read; gives the first tutorial job in sync order, or null if there is
		/// none.
		/// </summary>
		public PlayerJob TutorialJob { get { return _items.FirstOrDefault(j => j.IsTutorialJob); } }

		public IEnumerable<PlayerJob> GetAllPlayerJobs()
		{
			return _items;
		}

		public PlayerJob GetPlayerJobById(uint id)
		{
			return GetById(id);
		}
	}
}
