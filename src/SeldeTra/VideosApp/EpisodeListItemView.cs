/*
 * Fills an episode row when Zenject injects an EpisodeVideo through the nested Factory. It sets
 * the season and episode label and the title, downloads the thumbnail into the RawImage, and
 * rebuilds the reward children.
 */
using Common.Content;
using Common.Download;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.VideosApp
{
    /// <summary>
    /// An episode row: season and episode, title, thumbnail and one EpisodeReward per reward
    /// combination.
    /// </summary>
    public class EpisodeListItemView : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text _numberText;

        [SerializeField]
        private TMP_Text _titleText;

        [SerializeField]
        private RawImage _thumbnailImage;

        [SerializeField]
        private RectTransform _rewardPanel;

        [Inject]
        private void Construct(EpisodeVideo episode, ImageDownloadSpinner imageDownloader, EpisodeReward.Factory rewardFactory)
        {
            // Season 2, episode 5 reads "S2 E5".
            _numberText.text = string.Format("S{0} E{1}", episode.Season, episode.Episode);
            _titleText.text = episode.Title;
            imageDownloader.DownloadTo(episode.ThumbnailUrl, _thumbnailImage);

            // DestroyAllChildren only defers destruction, so the old children stay in the panel
            // next to the new ones until the end of the frame.
            _rewardPanel.DestroyAllChildren();
            foreach (var combination in episode.RewardCombinations)
            {
                // With worldPositionStays false, each reward keeps its local layout values instead
                // of its world position.
                rewardFactory.Create(episode.Id, combination).transform.SetParent(_rewardPanel, false);
            }
        }

        public class Factory : Factory<EpisodeVideo, EpisodeListItemView>
        {
        }
    }
}
