/*
 * Builds the display for one sword: it starts the sword's image download and adds a level badge
 * chosen from the player's level for that sword. The badge is filled with that sword's XP.
 */
using Common.Content;
using Common.Download;
using Common.User;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CalvaVan.SeldeTra.SwordCollectionApp
{
	public class OwnedSwordView : MonoBehaviour
	{
		[SerializeField] private RawImage _swordImage;
		[SerializeField] private Transform _swordBadgeHolder;
		[SerializeField] private SwordBadge[] _levelBadgePrefabs;
		[SerializeField] private Material _greyScaleMaterial;

		public class Factory : Factory<Sword, OwnedSwordView>
		{
		}

		[Inject]
		public void Construct([InjectOptional]Sword sword, ImageDownloadSpinner downloadSpinner, PlayerController playerController)
		{
			name = sword.Name;
			downloadSpinner.DownloadTo(sword.ImageUrl, _swordImage);

			int index = 0;
			int level = Mathf.FloorToInt(playerController.GetLevelOfSword(sword.Id));
			// Level 1 or lower uses the first prefab. With three prefabs, level 3 maps to index 2,
			// and level 7 is clamped to 2 as well.
			index = Mathf.Clamp(level - 1, 0, _levelBadgePrefabs.Length - 1);
			SwordBadge swordBadge = Instantiate(_levelBadgePrefabs[index]);
			swordBadge.Init(sword, playerController.GetXpOfSword(sword.Id));
			swordBadge.transform.SetParent(_swordBadgeHolder, false);
		}
	}
}
