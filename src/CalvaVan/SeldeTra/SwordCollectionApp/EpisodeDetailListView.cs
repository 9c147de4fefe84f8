/*
 * Fills a scroll list with the episodes related to a sword or to a character, ordered by season
 * and then by episode, and hides the list when nothing matches. Each GenerateList overload
 * destroys the existing items, filters the repository's episodes, and passes the ordered result to
 * CreateVideos. CreateVideos builds one item per episode through the factory and turns scrolling
 * on only when there is more than one item.
 */
namespace CalvaVan.SeldeTra.SwordCollectionApp
{
    using Common.Content;
    using Common.Repositories;
    using System.Linq;
    using Temple.UI;
    using global::SeldeTra.VideosApp;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;

    public class EpisodeDetailListView : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect _scrollRect;

        private VideoRepository _videoRepository;

        private EpisodeListItemView.Factory _episodeItemFactory;

        private Sword _sword;

        private Character _character;
        
		[Inject]
        private void Construct(VideoRepository videoRepository, EpisodeListItemView.Factory episodeItemFactory)
        {
            _videoRepository = videoRepository;
            _episodeItemFactory = episodeItemFactory;
        }

        public void GenerateList(Sword sword)
        {
            _sword = sword;

            _scrollRect.content.DestroyAllChildren();

            // An episode matches if the sword lists it or if it lists the sword, so a link
            // recorded on either side is enough.
            var videos = _videoRepository.GetAllEpisodes()
                                         .Where(c => sword.RelatedVideos.Contains(c.Id) || c.RelatedSwords.Contains(_sword.Id))
                                         .OrderBy(c => c.Season)
                                         .ThenBy(c => c.Episode);

            CreateVideos(videos);
        }

        public void GenerateList(Character character)
        {
            _character = character;

            _scrollRect.content.DestroyAllChildren();

            var videos = _videoRepository.GetAllEpisodes()
                                         .Where(c => _character.RelatedVideos.Contains(c.Id))
                                         .OrderBy(c => c.Season)
                                         .ThenBy(c => c.Episode);

            CreateVideos(videos);
        }

        protected void CreateVideos(IOrderedEnumerable<EpisodeVideo> videos)
        {
            // Any() and the foreach each enumerate the query, so the repository filter runs twice.
            if (videos.Any())
            {
                gameObject.SetActive(true);
                var count = 0;
                foreach (var video in videos)
                {
					var item = _episodeItemFactory.Create(video);
					item.transform.SetParent(_scrollRect.content, false);
                    count ++;
                }

                // With a single episode, both the ScrollRect and its ScrollRectInitialDragFilter
                // are disabled. The ScrollRect's object needs that filter component, because the
                // next line dereferences it directly.
                bool value = count > 1;

                _scrollRect.enabled = value;
                _scrollRect.GetComponent<ScrollRectInitialDragFilter>().enabled = value;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
