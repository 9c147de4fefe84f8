using Common.Content;
using Common.Download;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.Achievements
{
	/// <summary>
	/// List entry for one unlocked achievement: name, description and image.
	/// </summary>
	public class AchievementItemView : MonoBehaviour
	{
		[SerializeField] private TMP_Text _name;
		[SerializeField] private TMP_Text _description;
		[SerializeField] private RawImage _image;

		[Inject]
		private void Construct([InjectOptional] Achievement achievement, ImageDownloadSpinner imageDownloader)
		{
			// The prefab itself is built without an achievement.
			if (achievement == null)
			{
				return;
			}
			_name.text = achievement.Name;
			_description.text = achievement.Description;
			imageDownloader.DownloadTo(achievement.ImageUrl, _image);
		}

		public class Factory : Factory<Achievement, AchievementItemView> { }
	}
}
