/*
 * Fills the sword detail page with one sword's name, description, colours, a fresh sword view,
 * origin info, episode list, unlocked achievements, related games and related characters. SetSword
 * is the single entry point, and SwordCollectionMainView calls it after switching to the detail
 * page. Each section either hides its column when there is nothing to show or delegates to its own
 * list view. Finally the viewed trigger fires with the sword.
 */
using System.Linq;
using Common.Download;
using Common.Content;
using SeldeTra;
using SeldeTra.Achievements;
using SeldeTra.VideosApp;
using Temple;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using LiquidLabs.Extensions;
using Bolt.Utils;

namespace CalvaVan.SeldeTra.SwordCollectionApp
{
    public class SwordDetailView : MonoBehaviour
    {
	    [Header("Sword Info")]
	    [SerializeField]
	    private TMP_Text _swordName;

	    [SerializeField]
	    private TMP_Text _swordDescription;

	    [SerializeField]
	    private RectTransform _swordHolder;

	    [SerializeField]
	    private Image _detailBackground;
	    
	    [Header("Origins")]
	    [SerializeField]
	    private GameObject _originsColumn;

	    [SerializeField]
	    private TMP_Text _originsText;

	    [SerializeField]
	    private TMP_Text _originsDescription;

	    [SerializeField]
	    private RawImage _originsImage;

	    [SerializeField]
	    private RectTransform _originsImageBackground;

	    [Header("Video")]
	    [SerializeField]
	    private GameObject _videoColumn;

	    [SerializeField]
	    private EpisodeDetailListView _videoList;

	    [Header("Achievements")]
	    [SerializeField]
	    private GameObject _achievementsColumn;
        
	    [SerializeField]
	    private RectTransform _achievementsContent;

	    [Header("Games")]
	    [SerializeField]
	    private RelatedGamesListView _relatedGamesView;
        
	    [Header("Contacts")]
	    [SerializeField]
	    private global::SeldeTra.ContactsApp.RelatedContactsListView _relatedContacts;

	    private SwordDetailsViewedSignal.Trigger _viewedTrigger;
	    private AchievementController _achievementController;
	    private AchievementItemView.Factory _achievementFactory;
	    
	    /// <summary>
	    /// Builds the OwnedSwordView placed under _swordHolder.
	    /// </summary>
	    private OwnedSwordView.Factory _swordViewFactory;
	    private ImageDownloadSpinner _imageDownloadSpinner;

	    [Inject]
	    private void Construct(OwnedSwordView.Factory swordViewFactory, SwordDetailsViewedSignal.Trigger viewedTrigger, AchievementController achievementController, AchievementItemView.Factory achievementFactory, ImageDownloadSpinner imageDownloadSpinner)
	    {
		    _swordViewFactory = swordViewFactory;
		    _viewedTrigger = viewedTrigger;
		    _achievementController = achievementController;
		    _achievementFactory = achievementFactory;
		    _imageDownloadSpinner = imageDownloadSpinner;
	    }

	    private void OnDisable()
	    {
		    // Clears the sword view when the page is hidden so no stale sword remains for the next
		    // visit.
		    _swordHolder.DestroyAllChildren();
	    }

	    public void SetSword(Sword sword)
	    {
			// Puts every child ScrollRect back at its start position before the content changes.
			ResetScrollPosition();

		    _swordName.text = sword.Name;
		    _swordDescription.text = sword.Description;
		    _detailBackground.color = sword.BackgroundColor.ParseHtmlColor();
		    // Scales the detail colour's RGB by 200/255, about 0.784, for this object's own Image.
		    // For example, a white background gives (0.784, 0.784, 0.784), and alpha stays that of
		    // the detail colour.
		    GetComponent<Image>().color = new Color(200f / 255f, 200f / 255f, 200f / 255f) * _detailBackground.color;

		    // Clearing first keeps exactly one sword view in the holder, even when SetSword runs
		    // twice without a disable in between.
		    _swordHolder.DestroyAllChildren();
		    var swordView = _swordViewFactory.Create(sword);
		    swordView.transform.SetParent(_swordHolder, false);

            SetOrigins(sword);
			SetVideo(sword);
			SetAchievements(sword);
			_relatedGamesView.SetSword(sword);
		    _relatedContacts.SetRelatedCharacters(sword.RelatedCharacters);
		    // Fired last, once every section has been filled.
		    _viewedTrigger.Fire(sword);
	    }

		private void SetAchievements(Sword sword)
		{
			var achievements = _achievementController.GetUnlockedAchievementsOfSword(sword.Id);

			// With no unlocked achievements, the column is hidden and its old children are left in
			// place but unseen.
			if (achievements.Any())
			{
				_achievementsColumn.SetActive(true);
				// Removes the views left from the previous sword so entries don't pile up.
				_achievementsContent.DestroyAllChildren();

				foreach (var achievement in achievements)
				{
					var achievementView = _achievementFactory.Create(achievement);
					achievementView.transform.SetParent(_achievementsContent, false);
				}
			}
			else
			{
				_achievementsColumn.SetActive(false);
			}
		}

		private void SetOrigins(Sword sword)
		{
			// The column shows only when an origin exists and has a non-empty name, and either
			// failure hides it.
			if (sword.Origin != null)
			{
				if (!string.IsNullOrEmpty(sword.Origin.name))
				{
					_originsColumn.SetActive(true);
					_originsText.text = sword.Origin.name;
					_originsDescription.text = sword.Origin.description;
					
					// Hands the image download to the shared spinner helper, which targets the
					// RawImage.
					_imageDownloadSpinner.DownloadTo(sword.Origin.image, _originsImage);

					// The backing panel is the image's current sizeDelta plus a margin of 48 by
					// 28. For example, a 200x100 image gives a 248x128 background.
					var size = _originsImage.GetComponent<RectTransform>().sizeDelta;
					size.x += 48;
					size.y += 28;
					_originsImageBackground.sizeDelta = size;
				}
				else
				{
					_originsColumn.SetActive(false);
				}
			}
			else
			{
				_originsColumn.SetActive(false);
			}
		}

		private void SetVideo(Sword sword)
		{
			_videoList.GenerateList(sword);
		}
		
		private void ResetScrollPosition()
		{
			foreach (var scrollRect in GetComponentsInChildren<ScrollRect>())
			{
				// In ScrollRect normalised coordinates, (0,1) is the left edge and the top.
				scrollRect.normalizedPosition = new Vector2(0,1);
			}
		}
	}
}
