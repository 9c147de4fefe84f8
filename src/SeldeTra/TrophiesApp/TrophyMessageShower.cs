/*
 * Queues a "Trophy Complete!" notification with the trophy's name each time the completion signal
 * fires. The signal arrives through injection in Construct. The handler is added in Start and
 * removed in OnDestroy, so a destroyed shower stops receiving completions.
 */
using Common.Content;
using Common.Signals;
using UnityEngine;
using Zenject;

namespace SeldeTra.TrophiesApp
{
  public class TrophyMessageShower : MonoBehaviour
  {

    [SerializeField] private NotificationController _notificationController;
    private TrophyCompleteSignal _trophyCompleteSignal;
    
    [Inject]
    private void Construct(TrophyCompleteSignal trophyCompleteSignal)
    {
      _trophyCompleteSignal = trophyCompleteSignal;
    }

    private void Start()
    {
      _trophyCompleteSignal.Event += HandleTrophyComplete;
    }

    private void OnDestroy()
    {
      _trophyCompleteSignal.Event -= HandleTrophyComplete;
    }

    private void HandleTrophyComplete(Trophy trophy)
    {
      _notificationController.QueueMessage($"Trophy Complete!\n{trophy.Name}", 3);
    }
  }
}
