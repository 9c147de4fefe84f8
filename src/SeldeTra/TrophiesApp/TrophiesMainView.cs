/*
 * Runs the trophies app screen. Each time the object is enabled it plays a zoom-and-fade intro
 * from an intro panel to the app panel. On Start it lays out one view per trophy with randomly
 * sized spacers between them. ShowTrophy and HideTrophy open and close the trophy detail overlay
 * with sound effects.
 */
using Common.Repositories;
using Common.Content;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using CalvaVan.UI;
using CalvaVan.Utils;
using Temple;

namespace SeldeTra.TrophiesApp
{
	public class TrophiesMainView : MonoBehaviour
	{
		[SerializeField]
		private CanvasGroup _introView;
		
		[SerializeField]
		private CanvasGroup _appView;
		
		[SerializeField]
		private PageGroup _overlayPageGroup;
		
		[SerializeField]
		private Page _trophyOverlay;

		[SerializeField]
		private TrophyDetailPage _trophyDetailPage;

		[SerializeField]
		private RectTransform _content;
		
		/// <summary>
		/// The x and y of each Vector2 serve as the lower and upper bounds that RandomRange draws
		/// spacer sizes from.
		/// </summary>
		[SerializeField]
		private Vector2 _minMaxSpacingX = new Vector2(10, 200);
		
		[SerializeField]
		private Vector2 _minMaxSpacingY = new Vector2(10, 360);

		[SerializeField]
		private SoundGroup _showThrophySounds;
		
		[SerializeField]
		private SoundGroup _hideThrophySounds;
		
		private SoundManager _soundManager;
		/// <summary>
		/// Each fade lasts this long, and the zoom moves take twice as long.
		/// </summary>
		private readonly float _fadeDuration = 0.8f;
		/// <summary>
		/// The Z distance in local units that the intro and app panels travel during the intro.
		/// </summary>
		private readonly float _zoomIndexChange = 400;

		private TrophyView.Factory _trophyFactory;
		private TrophyRepository _trophyRepository;

		[Inject]
		private void Construct(TrophyView.Factory trophyFactory, TrophyRepository trophyRepository, SoundManager soundManager)
		{
			_trophyFactory = trophyFactory;
			_trophyRepository = trophyRepository;
			_soundManager = soundManager;
		}

		private void OnEnable()
		{
			IntroSequence();
		}
		
		private void Start()
		{
			// Runs once per object lifetime, while the intro replays on every enable.
			GenerateTrophies();
		}

		public void GenerateTrophies()
		{
			var trophies = _trophyRepository.GetAllTrophies();
			
			foreach (var trophy in trophies)
			{
				var trophyView = _trophyFactory.Create(trophy);
				trophyView.transform.SetParent(_content, false);

				// A spacer follows each trophy, so the layout gets uneven gaps between trophies.
				var placeHolder = new GameObject();
				placeHolder.transform.SetParent(_content, false);
				
				var layout = placeHolder.AddComponent<LayoutElement>();
				layout.minWidth = _minMaxSpacingX.RandomRange();
				layout.minHeight = _minMaxSpacingY.RandomRange();
			}
		}

		public void ShowTrophy(Trophy trophy)
		{
			_soundManager.PlaySfx(_showThrophySounds.GetClip());
			
			_overlayPageGroup.SetCurrentPage(_trophyOverlay);
			_trophyDetailPage.SetTrophy(trophy);
		}

		public void HideTrophy()
		{
			_soundManager.PlaySfx(_hideThrophySounds.GetClip());
			// Hides every page in the overlay group, not just the trophy overlay.
			_overlayPageGroup.HideAll();
		}
		
		private void IntroSequence()
		{
			// Stops any intro still running, found by the SetId(this) below, before values are
			// reset.
			DOTween.Kill(this);

			// Both panels ignore input until their fades finish.
			_appView.blocksRaycasts = false;
			_introView.blocksRaycasts = false;

			// The last intro left the intro view faded out and moved toward the camera; a replay
			// shows it again from depth 0.
			_introView.alpha = 1;
			_introView.transform.SetLocalPositionZ(0);

			// The app panel starts 400 units back and moves to 0 while the intro panel moves to
			// -400.
			_appView.transform.SetLocalPositionZ(_zoomIndexChange);

			// Timeline: both moves run 0 to 1.6 s. The intro fade-out and app fade-in both run 0.8
			// to 1.6 s, and their completion callbacks enable input on the app panel and keep it
			// off on the intro panel.
			DOTween.Sequence()
				.Join(_introView.transform.DOLocalMoveZ(-_zoomIndexChange, _fadeDuration * 2))
				.Join(_appView.transform.DOLocalMoveZ(0, _fadeDuration * 2))
				.Insert(_fadeDuration, _introView.DOFade(0, _fadeDuration).OnComplete(() =>
				{
					_appView.blocksRaycasts = true;
				}))
				.Insert(_fadeDuration, _appView.DOFade(1, _fadeDuration).OnComplete(() =>
				{
					_introView.blocksRaycasts = false;
				}))
				.SetId(this);
		}
	}
}
