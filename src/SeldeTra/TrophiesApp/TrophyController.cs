/*
 * Tracks trophy progress for the logged-in player and unlocks trophies once their condition is
 * met. On login, both trophy sets and the condition's saved state are reset, the sets are rebuilt
 * from the repository and the player's unlocked ids, and every running trophy is checked. Only
 * then are the player, content, map, character, vlog and video signals subscribed; logout
 * unsubscribes them. Each content event records the viewed id in the shared TrophyCondition and
 * re-checks only the running trophies of the matching type. A trophy moves to the completed set,
 * and the completion trigger fires, only after the backend confirms the unlock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using Common.Repositories;
using Common.Signals;
using Common.User;
using GalnoRex;
using GalnoRex.Content;
using GalnoRex.Signals;
using Zenject;

namespace SeldeTra.TrophiesApp
{
  public sealed class TrophyController : IDisposable, IInitializable
  {
    private readonly TrophyRepository _trophyRepository;
    private readonly PlayerUpdatedSignal _playerUpdatedSignal;
    private readonly ContentUpdatedSignal _contentUpdatedSignal;
    private readonly TrophyCondition _trophyCondition;
    private readonly PlayerController _playerController;
    private readonly BackendService _backendService;
    private readonly LoggedInSignal _loggedInSignal;
    private readonly LoggedOutSignal _loggedOutSignal;
    private readonly MapLocationExploredSignal _mapLocationExploredSignal;
    private readonly CharacterDetailsViewedSignal _characterViewedSignal;
    private VlogVideoViewedSignal _vlogVideoViewedSignal;
    private EpisodeVideoViewedSignal _episodeVideoViewedSignal;

    /// <summary>
    /// Trophies already unlocked; UnlockTrophy returns early for any trophy in this set.
    /// </summary>
    private readonly HashSet<Trophy> _completedTrophies = new HashSet<Trophy>();
    /// <summary>
    /// Trophies still being checked; every progress update walks only this set, and a trophy leaves
    /// it as soon as its unlock is requested.
    /// </summary>
    private readonly HashSet<Trophy> _runningTrophies = new HashSet<Trophy>();
    private readonly TrophyCompleteSignal.Trigger _trophyCompleteTrigger;


    [Inject]
    public TrophyController(TrophyRepository trophyRepository, PlayerUpdatedSignal playerUpdatedSignal,
                            ContentUpdatedSignal contentUpdatedSignal, TrophyCompleteSignal.Trigger trophyCompleteTrigger,
                            TrophyCondition trophyCondition, PlayerController playerController,
                            BackendService backendService, LoggedInSignal loggedInSignal, LoggedOutSignal loggedOutSignal, 
                            MapLocationExploredSignal mapLocationExploredSignal, CharacterDetailsViewedSignal characterViewedSignal,
                            VlogVideoViewedSignal vlogVideoViewedSignal, EpisodeVideoViewedSignal episodeVideoViewedSignal)
    {
      _trophyRepository = trophyRepository;
      _playerUpdatedSignal = playerUpdatedSignal;
      _contentUpdatedSignal = contentUpdatedSignal;
      _trophyCompleteTrigger = trophyCompleteTrigger;
      _trophyCondition = trophyCondition;
      _playerController = playerController;
      _backendService = backendService;
      _loggedInSignal = loggedInSignal;
      _loggedOutSignal = loggedOutSignal;
      _mapLocationExploredSignal = mapLocationExploredSignal;
      _characterViewedSignal = characterViewedSignal;
      _vlogVideoViewedSignal = vlogVideoViewedSignal;
      _episodeVideoViewedSignal = episodeVideoViewedSignal;
    }

    /// <summary>
    /// Only login and logout are subscribed here, so no trophy is checked before the first login.
    /// </summary>
    public void Initialize()
    {
      _loggedInSignal.Event += StartListeningToEvents;
      _loggedOutSignal.Event += StopListeningToEvents;
    }

    /// <summary>
    /// Also drops the progress handlers, in case disposal happens while a player is logged in.
    /// </summary>
    public void Dispose()
    {
      _loggedInSignal.Event -= StartListeningToEvents;
      _loggedOutSignal.Event -= StopListeningToEvents;
      StopListeningToEvents();
    }

    private void StopListeningToEvents()
    {
      _playerUpdatedSignal.Event -= UpdateTrophies;
      _contentUpdatedSignal.Event -= UpdateTrophies;
      _mapLocationExploredSignal.Event -= HandleMapLocationExplored;
      _characterViewedSignal.Event -= HandleCharacterViewed;
      _vlogVideoViewedSignal.Event -= HandleVlogViewed;
      _episodeVideoViewedSignal.Event -= HandleVideoViewed;
    }

    /// <summary>
    /// ResetList must clear both sets first, because SetTrophyLists only fills them when both are
    /// empty. The condition's saves are reset before the first check, so that check runs on fresh
    /// condition state.
    /// </summary>
    private void StartListeningToEvents()
    {
      ResetList();
      _trophyCondition.ResetSaves();
      // One full check at login unlocks trophies whose condition is already met, before any event
      // arrives.
      UpdateTrophies();

      _playerUpdatedSignal.Event += UpdateTrophies;
      _contentUpdatedSignal.Event += UpdateTrophies;
      _mapLocationExploredSignal.Event += HandleMapLocationExplored;
      _characterViewedSignal.Event += HandleCharacterViewed;
      _vlogVideoViewedSignal.Event += HandleVlogViewed;
      _episodeVideoViewedSignal.Event += HandleVideoViewed;
    }

    private void ResetList()
    {
      _runningTrophies.Clear();
      _completedTrophies.Clear();
      SetTrophyLists();
    }

    /// <summary>
    /// The episode id goes into the shared condition before the re-check, and only watch_episodes
    /// trophies are re-checked.
    /// </summary>
    private void HandleVideoViewed(EpisodeVideo episodeVideo)
    {
      _trophyCondition.SetVideo(episodeVideo.Id);
      UpdateRunningTrophies(_runningTrophies.Where(IsVideoTrophy));
    }
    
    private void HandleVlogViewed(VlogVideo vlogVideo)
    {
      _trophyCondition.SetVlog(vlogVideo.Id);
      UpdateRunningTrophies(_runningTrophies.Where(IsVlogTrophy));
    }

    private void HandleCharacterViewed(Character character)
    {
      _trophyCondition.SetCharacter(character.Id);
      UpdateRunningTrophies(_runningTrophies.Where(IsMeetCharacterTrophy));
    }

    private void HandleMapLocationExplored(MapLocation location)
    {
      _trophyCondition.SetLocation(location.Id);
      UpdateRunningTrophies(_runningTrophies.Where(IsMapTrophy));
    }

    private bool IsMeetCharacterTrophy(Trophy trophy)
    {
      return trophy.Condition ==  ContentItem.TrophyType.meet_characters ||
             trophy.Condition == ContentItem.TrophyType.meet_specific_characters;
    }

    private bool IsMapTrophy(Trophy trophy)
    {
      return trophy.Condition == ContentItem.TrophyType.discover_map_locations ||
             trophy.Condition == ContentItem.TrophyType.discover_specific_map_locations;
    }

    private bool IsVlogTrophy(Trophy trophy)
    {
      return trophy.Condition == ContentItem.TrophyType.watch_character_videos;
    }

    private bool IsVideoTrophy(Trophy trophy)
    {
      return trophy.Condition == ContentItem.TrophyType.watch_episodes;
    }
    
    /// <summary>
    /// Adapter for signals that pass an id; the id is ignored and every running trophy is
    /// re-checked.
    /// </summary>
    private void UpdateTrophies(uint id)
    {
      UpdateTrophies();
    }
    
    private void UpdateTrophies()
    {
      UpdateRunningTrophies(_runningTrophies);
    }


    /// <summary>
    /// Example: a progress of 0.4 is stored on the trophy, while 1 or more unlocks it instead. Its
    /// progress is set to 1 only after the backend confirms.
    /// </summary>
    private void UpdateRunningTrophies(IEnumerable<Trophy> trophies)
    {
      // A copy is enumerated, since UnlockTrophy removes the trophy from the running set.
      foreach (var trophy in trophies.ToList())
      {
        var progress = _trophyCondition.GetProgress(trophy);
        if (progress >= 1)
        {
          UnlockTrophy(trophy);
          continue;
        }

        trophy.SetProgress(progress);
      }
    }

    /// <summary>
    /// Does nothing unless both sets are empty. Each repository trophy goes into exactly one set,
    /// and unlocked ones are marked at full progress.
    /// </summary>
    private void SetTrophyLists()
    {
      if (_runningTrophies.Count == 0 && _completedTrophies.Count == 0)
      {
        IEnumerable<Trophy> trophies = _trophyRepository.GetAllTrophies();
        foreach (Trophy trophy in trophies)
        {
          if (_playerController.IsTrophyUnlocked(trophy.Id))
          {
            trophy.SetProgress(1);
            _completedTrophies.Add(trophy);
          }
          else
          {
            _runningTrophies.Add(trophy);
          }
        }
      }
    }
    
    /// <summary>
    /// The trophy leaves the running set before the backend call, so later updates don't request
    /// the same unlock while the call is pending. It joins the completed set, gets progress 1 and
    /// fires the completion trigger only in the Done callback.
    /// </summary>
    private void UnlockTrophy(Trophy trophy)
    {
      if (_completedTrophies.Contains(trophy))
      {
        return;
      }
      if (_runningTrophies.Contains(trophy))
      {
        _runningTrophies.Remove(trophy);
      }
      _backendService.UnlockTrophy(trophy.Id).Done(vo =>
      {
        _completedTrophies.Add(trophy);
        trophy.SetProgress(1);
        _trophyCompleteTrigger.Fire(trophy);
      });
    }
  }
}
