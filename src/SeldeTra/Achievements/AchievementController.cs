/*
 * Filters the repository's full achievement list down to the achievements of one sword that the
 * player controller reports as unlocked.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using Common.Repositories;
using Common.User;

namespace SeldeTra.Achievements
{
    /// <summary>
    /// Answers which achievements the player has earned, per sword.
    /// </summary>
    public class AchievementController
    {
        private readonly AchievementRepository _achievementRepository;
        private readonly PlayerController _playerController;

        public AchievementController(AchievementRepository achievementRepository, PlayerController playerController)
        {
            _achievementRepository = achievementRepository;
            _playerController = playerController;
        }

        public IEnumerable<Achievement> GetUnlockedAchievementsOfSword(uint swordId)
        {
            // The filter is deferred, so the unlock checks run when the result is enumerated and
            // again on every enumeration. The result therefore reflects the player state at that
            // moment. A sword with no unlocked achievements gives an empty sequence.
            return _achievementRepository.GetAllAchievements()
                .Where(a => a.SwordId == swordId && _playerController.IsAchievementUnlocked(a.Id));
        }
    }
}
