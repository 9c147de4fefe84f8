/*
 * Lays swords out on an endless grid of pooled item views under this transform, showing only cells
 * within _maxDistanceMagnitude of the parent's origin. Each LateUpdate places at most 8 new views
 * and checks at most 8 existing ones, so the work spreads over frames. Grid cell (x, y) maps to
 * collection index x × _rowSize + y. Filtering swaps the collection, and the checks then recycle
 * views whose sword is gone or whose cell now maps elsewhere. Level badges are pooled separately,
 * by prefab index.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using Common.Repositories;
using CalvaVan.SeldeTra.SwordCollectionApp;
using TMPro;
using Miteza.Analytics;
using UnityEngine;
using Zenject;

public class SwordCollectionImageController : MonoBehaviour
{
	/// <summary>
	/// The per-frame limit for both placing and checking views.
	/// </summary>
	private const int _checkSwords = 8;

	[SerializeField] private AllSwordsView _allSwordsView;
	[SerializeField] private float _maxDistanceMagnitude;
	[SerializeField] private TMP_InputField _inputText;
	[SerializeField, Space(10f)] private SwordBadge[] _levelBadgePrefabs;

	/// <summary>
	/// The ceiling of the square root of the initial sword count; for example, 10 swords give 4.
	/// </summary>
	private int _rowSize;
	/// <summary>
	/// The number of cells that fit in the radius; for example, 500 / 120 gives ceil(4.17) = 5.
	/// </summary>
	private int _viewRange;

	private SwordRepository _swordRepository;
	private AllSwordsItemView.Factory _swordItemFactory;
	private Sword[] _swordCollection;
	private SwordFilteredSearchSignal.Trigger _filteredSeachTrigger;

	public AllSwordsView AllSwordView
	{
		get { return _allSwordsView; }
	}

	private List<AllSwordsItemView> _swordList = new List<AllSwordsItemView>();
	private Queue<AllSwordsItemView> _swordPool = new Queue<AllSwordsItemView>();
	/// <summary>
	/// Keyed by badge prefab index.
	/// </summary>
	private Dictionary<int, Queue<SwordBadge>> _swordBadges = new Dictionary<int, Queue<SwordBadge>>();

	[Inject]
	private void Construct(SwordRepository swordRepository, AllSwordsItemView.Factory swordItemFactory, SwordFilteredSearchSignal.Trigger filteredSeachTrigger)
	{
		_swordItemFactory = swordItemFactory;
		_swordRepository = swordRepository;
		// Sponsored swords sort first, so they take the lowest indices, starting at cell (0, 0).
		_swordCollection = _swordRepository.GetAllSwords().OrderByDescending(s => s.IsSponsorShipActive).ToArray();
		_rowSize = Mathf.CeilToInt(Mathf.Sqrt(_swordCollection.Length));
		_filteredSeachTrigger = filteredSeachTrigger;
		AddSwords();
	}

	private void Awake()
	{
		_viewRange = Mathf.CeilToInt(_maxDistanceMagnitude / _allSwordsView.Diameter);
	}

	private void LateUpdate()
	{
		AddSwords();
		CleanUpSwords();
	}

	public SwordBadge GetSwordBadge(int index)
	{
		if (_swordBadges.ContainsKey(index))
		{
			if (_swordBadges[index].Count > 0)
			{
				SwordBadge badge = _swordBadges[index].Dequeue();
				badge.gameObject.SetActive(true);
				return badge;
			}
			return Object.Instantiate(_levelBadgePrefabs[index]);
		}
		// The first request for an index creates its queue. ReturnSwordBadge indexes the
		// dictionary directly, so a badge can only be returned for an index that was requested
		// before.
		_swordBadges.Add(index, new Queue<SwordBadge>());
		return Object.Instantiate(_levelBadgePrefabs[index]);
	}

	public void ReturnSwordBadge(int index, SwordBadge badge)
	{
		badge.gameObject.SetActive(false);
		badge.transform.SetParent(transform, false);
		_swordBadges[index].Enqueue(badge);
	}

	private AllSwordsItemView GetSwordItemView()
	{
		if (_swordPool.Count > 0)
		{
			AllSwordsItemView instance = _swordPool.Dequeue();
			instance.gameObject.SetActive(true);
			return instance;
		}
		return _swordItemFactory.Create();
	}

	private void RemoveSwordItemView(AllSwordsItemView item)
	{
		item.gameObject.SetActive(false);
		item.Clear();
		_swordPool.Enqueue(item);
	}

	public void FilterSwords()
	{
		string filter = _inputText.text;
		// Existing views are left alone here; CleanUpSwords retires mismatches over the next
		// frames, and AddSwords fills the freed cells.
		_swordCollection = _swordRepository.GetFilteredSwords(filter).ToArray();
	}

	public void DoneFilteringSwords()
	{
		// Only reports the final text; the filtering itself happens in FilterSwords.
		_filteredSeachTrigger.Fire(_inputText.text);
	}

	private void CleanUpSwords()
	{
		for (int i = 0; i < _checkSwords; i++)
		{
			if (_swordList.Count <= 0)
				return;

			// Takes the head of the list and then either recycles it or appends it to the back.
			// The list rotates 8 views per frame, so with 40 views each one is rechecked every 5
			// frames.
			var currentSword = _swordList[0];
			float distance = transform.parent.InverseTransformPoint(_swordList[0].transform.position).magnitude;
			_swordList.Remove(currentSword);

			if (!_swordCollection.Contains(currentSword.Sword) ||
			    GetSwordWithCoordinate(currentSword.Coordinates) != currentSword.Sword ||
			    distance > _maxDistanceMagnitude)
			{
				RemoveSwordItemView(currentSword);
			}
			else
			{
				_swordList.Add(currentSword);
			}
		}
	}

	private void AddSwords()
	{
		// With an empty collection nothing is added, and CleanUpSwords recycles every view,
		// because Contains is false for all of them.
		if (_swordCollection == null || _swordCollection.Length == 0)
			return;

		int count = 0;
		// The cell nearest this content's own offset. Moving the content by +1 cell brings cell −1
		// under the centre.
		Vector3 swordCoordinate =
			new Vector3(Mathf.RoundToInt(transform.localPosition.x / _allSwordsView.Diameter),
				Mathf.RoundToInt(transform.localPosition.y / _allSwordsView.Diameter),
				0);
		// Scans a square 2 × _viewRange cells wide around cell −swordCoordinate. With a range of 5
		// and content at cell (3, 0), x runs from −8 to 1 and y from −5 to 4.
		for (int x = -_viewRange - (int) swordCoordinate.x; x < _viewRange - swordCoordinate.x; x++)
		{
			for (int y = -_viewRange - (int) swordCoordinate.y; y < _viewRange - swordCoordinate.y; y++)
			{
				Vector3 newCoordinate = new Vector3(x, y, 0);
				Vector3 localPosition = new Vector3(x * _allSwordsView.Diameter, y * _allSwordsView.Diameter);
				// Measured in parent space from the parent's origin, the same way CleanUpSwords
				// measures, so the visible area is a circle.
				float distance = transform.parent.InverseTransformPoint(transform.TransformPoint(localPosition)).magnitude;

				// SwordExists is true when no view holds this cell yet, so occupied cells are
				// skipped.
				if (distance > _maxDistanceMagnitude || !SwordExists(newCoordinate))
					continue;

				Sword sword = GetSwordWithCoordinate(newCoordinate);
				var swordView = CreateSwordView(sword);
				swordView.Coordinates = newCoordinate;
				swordView.transform.localPosition = localPosition;

				count++;

				// The cells left over are picked up in later frames.
				if (count >= _checkSwords)
					return;
			}
		}
	}

	private AllSwordsItemView CreateSwordView(Sword sword)
	{
		AllSwordsItemView view = GetSwordItemView();
		view.ApplySword(sword);
		view.transform.SetParent(transform, false);
		_swordList.Add(view);
		return view;
	}

	private bool SwordExists(Vector3 coordinates)
	{
		// Coordinates are whole numbers, so the approximate Vector3 comparison still matches
		// exactly.
		return _swordList.All(sword => sword.Coordinates != coordinates);
	}

	private Sword GetSwordWithCoordinate(Vector3 coordinate)
	{
		// With _rowSize 4, cell (2, −1) gives index 7 and cell (−1, 0) gives −4.
		int index = Mathf.RoundToInt(coordinate.x * _rowSize + coordinate.y);
		return _swordCollection.ElementAtCycled(index);
	}
}
