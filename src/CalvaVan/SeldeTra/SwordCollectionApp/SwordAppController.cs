/*
 * Answers which swords the player owns, as a deferred query over the repository filtered by unlock
 * state. It also picks a job's swords, sponsored ones first, in a random order seeded by the job
 * id.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using Common.Repositories;
using Common.User;
using UnityEngine;
using Zenject;

namespace CalvaVan.SeldeTra.SwordCollectionApp
{
	public class SwordAppController
	{
		private readonly PlayerController _playerController;
		private readonly SwordRepository _swordRepository;

		[Inject]
		public SwordAppController(PlayerController playerController, SwordRepository swordRepository)
		{
			_playerController = playerController;
			_swordRepository = swordRepository;
		}

		public IEnumerable<Sword> GetOwnedSwords()
		{
			return _swordRepository.GetAllSwords().Where(s => _playerController.IsItemUnlocked(s));
		}

		public IEnumerable<Sword> GetAdventureJobSwords(uint jobId, int amount = 6)
		{
			// The modulo keeps the cast in int range; for example, 4294967295 becomes 1. A jobId
			// of 0 leaves the seed as it is.
			if (jobId > 0)
				Random.seed = (int) (jobId % int.MaxValue);
			// The query is deferred, so Random.value is read on enumeration; other Random use
			// before then changes the order.
			return GetOwnedSwords()
				.OrderByDescending(s => s.IsSponsorShipActive)
				.ThenBy(s => Random.value)
				.Take(amount);
		}
	}
}
