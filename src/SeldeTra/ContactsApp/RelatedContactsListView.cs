/*
 * Rebuilds the tile list from a set of character ids. It clears the old tiles, resolves the ids
 * through the repository and drops unknown ones, hides itself when none are left, and creates one
 * tile per character whose click runs the show-details command.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Repositories;
using SeldeTra.History;
using UnityEngine;
using Zenject;

namespace SeldeTra.ContactsApp
{
	/// <summary>
	/// One tile per related character; tapping a tile opens that contact. Hidden when none of the
	/// ids names a known character.
	/// </summary>
	public class RelatedContactsListView : MonoBehaviour
	{
		[SerializeField] private Transform _content;

		private ContactRelatedView.Factory _contactFactory;
		private CharacterRepository _characterRepository;
		private ShowCharacterDetailsCommand _showCharacterDetailsCommand;

		[Inject]
		private void Construct(ContactRelatedView.Factory contactFactory, CharacterRepository characterRepository, ShowCharacterDetailsCommand showCharacterDetailsCommand)
		{
			_contactFactory = contactFactory;
			_characterRepository = characterRepository;
			_showCharacterDetailsCommand = showCharacterDetailsCommand;
		}

		public void SetRelatedCharacters(IEnumerable<uint> characterIds)
		{
			// Old tiles are cleared even when the new list turns out empty.
			_content.DestroyAllChildren();
			// The order of the ids is kept, and a repeated id gives a repeated tile.
			var characters = characterIds.Select(_characterRepository.GetCharacterById).Where(c => c != null).ToList();
			gameObject.SetActive(characters.Count > 0);
			foreach (var character in characters)
			{
				var view = _contactFactory.Create(character);
				view.transform.SetParent(_content, false);
				// Each lambda captures the character of its own loop pass.
				view.OnClick.AddListener(() => _showCharacterDetailsCommand.Execute(character));
			}
		}
	}
}
