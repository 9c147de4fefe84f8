/*
 * Keeps the synced characters and offers the full list, a filtered view and lookup by id. All
 * three return the same Character objects, which are rebuilt on each content sync.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
	public class CharacterRepository : ContentRepository<CharacterVO, Character>
	{
		[Inject]
		public CharacterRepository(ContentManager contentManager) : base(contentManager)
		{
		}

		public override ContentType ContentType { get { return ContentType.character; } }

		protected override Character Create(CharacterVO vo)
		{
			return new Character(vo);
		}

		public IEnumerable<Character> GetAllCharacters()
		{
			return _items;
		}

		/// <summary>
		/// The characters that are published and allowed in the player's country.
		/// </summary>
		public IEnumerable<Character> GetAllValidCharacters()
		{
			// The Where is lazy, so the ContentManager filter runs again each time the result is
			// enumerated.
			return _items.Where(c => _contentManager.Filter(c.VO));
		}

		public Character GetCharacterById(uint id)
		{
			// Returns null when no character has that id, including before the first sync.
			return GetById(id);
		}
	}
}
