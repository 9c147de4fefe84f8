using TMPro;
using UnityEngine;

namespace CalvaVan.SeldeTra.SwordCollectionApp
{
	/// <summary>
	/// Popup telling the player how to unlock a locked item.
	/// </summary>
	public class LockedContentView : MonoBehaviour
	{
		[SerializeField] private TMP_Text _unlockHintText;

		public void ShowLockedView(string unlockHint)
		{
			_unlockHintText.text = unlockHint;
			gameObject.SetActive(true);
		}

		/// <summary>
		/// Close button.
		/// </summary>
		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
