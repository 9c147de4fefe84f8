/*
 * Keeps the synced games for lookup by id. GetGameWithId returns null when the id is unknown or no
 * sync has finished yet.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
	public class GamesRepository : ContentRepository<GameVO, Game>
	{
		[Inject]
		public GamesRepository(ContentManager contentManager) : base(contentManager)
		{
		}

		public override ContentType ContentType { get { return ContentType.game; } }

		protected override Game Create(GameVO vo)
		{
			return new Game(vo);
		}

		public Game GetGameWithId(uint id)
		{
			return GetById(id);
		}
	}
}
