using UnityEngine;

namespace HomeOverlay
{
	/// <summary>
	/// Top bar of the phone overlay. Its inventory drops down with a section for each
	/// InventoryState: the player's rank, the active job's info and its hint.
	/// </summary>
	public class TopBarView : MonoBehaviour, IHomeOverlayElement
	{
		[SerializeField] private CanvasGroup _canvasGroup;
		[SerializeField] private GameObject _inventory;
		[SerializeField] private GameObject _rankSection;
		[SerializeField] private GameObject _jobInfoSection;
		[SerializeField] private GameObject _jobHintSection;

		/// <summary>
		/// Fades the bar with its canvas group rather than deactivating it, so a later command still finds it.
		/// </summary>
		public void SetVisible(bool visible)
		{
			_canvasGroup.alpha = visible ? 1f : 0f;
			_canvasGroup.blocksRaycasts = visible;
		}

		/// <summary>
		/// Opens the inventory with every section, or closes it.
		/// </summary>
		public void ShowInventory(bool show)
		{
			if (show)
			{
				ShowNotification(InventoryState.Rank | InventoryState.JobInfo | InventoryState.JobHint);
				return;
			}
			_inventory.SetActive(false);
		}

		/// <summary>
		/// Opens the inventory on the given sections only, e.g. JobInfo | JobHint after a job task.
		/// </summary>
		public void ShowNotification(InventoryState state)
		{
			_rankSection.SetActive((state & InventoryState.Rank) != 0);
			_jobInfoSection.SetActive((state & InventoryState.JobInfo) != 0);
			_jobHintSection.SetActive((state & InventoryState.JobHint) != 0);
			_inventory.SetActive(true);
		}
	}
}
