/*
 * Lists the contacts in an EnhancedScroller with fixed-height rows. In Awake it reads all valid
 * characters from the repository, drops those hidden from the contact list, and orders the rest.
 * It then registers itself as the scroller's delegate and reloads, and each cell is built through
 * the ContactListItemView factory for its character.
 */
using System.Linq;
using Common.Content;
using Common.Repositories;
using EnhancedUI.EnhancedScroller;
using CalvaVan.UI;
using UnityEngine;
using Zenject;

namespace SeldeTra.ContactsApp
{
	public class ContactListView : MonoBehaviour, IEnhancedScrollerDelegate
	{
		/// <summary>
		/// Every row uses this height regardless of content.
		/// </summary>
		private const float CellHeight = 300.0f;

		[SerializeField] private EnhancedScroller _enhancedScroller = null;

		private CharacterRepository _characterRepository;
		private ContactListItemView.Factory _contactListItemViewFactory;
		private Character[] _characterCollection;

		[Inject]
		private void Construct(CharacterRepository characterRepository, ContactListItemView.Factory contactListItemViewFactory)
		{
			_contactListItemViewFactory = contactListItemViewFactory;
			_characterRepository = characterRepository;
		}

		private void Awake()
		{
			// Characters are sorted by Featured, highest first, with ties broken by Name. For
			// example, featured Zed and Bob come before unfeatured Amy, as Bob, Zed, Amy. The
			// result is cached, so characters added to the repository later do not appear.
			_characterCollection = _characterRepository.GetAllValidCharacters()
				.Where(c => !c.HideInContactList)
				.OrderByDescending(c => c.Featured)
				.ThenBy(c => c.Name)
				.ToArray();
			// The delegate must be assigned before ReloadData, because the reload queries it for
			// counts, sizes and cells.
			_enhancedScroller.Delegate = this;
			_enhancedScroller.ReloadData();
		}

		#region EnhancedScroller_Implemention

		public int GetNumberOfCells(EnhancedScroller scroller)
		{
			return _characterCollection.Length;
		}

		public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
		{
			return CellHeight;
		}

		public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			var character = _characterCollection.ElementAtCycled(dataIndex);
			// The lambda calls the factory only when invoked, so creating a row is left to
			// GetRecycledOrNew.
			return scroller.GetRecycledOrNew(character, () => _contactListItemViewFactory.Create(character));
		}

		#endregion
	}
}
