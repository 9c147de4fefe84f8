/*
 * HandleEvents walks a server answer's event list in order. For each event it parses the JSON data
 * and changes the shared Player's PlayerState in place, so PlayerController reads the new values
 * at once. Per-item and job signals fire inside the loop. The single PlayerUpdatedSignal waits
 * until every event has been applied. Cooldown events are passed to CooldownController.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Content;
using Common.Signals;
using Common.User;
using GalnoRex.Signals;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GalnoRex
{
    /// <summary>
    /// Applies the events of a server answer to the player's state, in order, and tells the game:
    /// ContentUpdatedSignal per changed item or job, the job signals, and one PlayerUpdatedSignal
    /// after the batch. Events it does not know are logged and skipped.
    /// </summary>
    public class BackendEventResponseHandler
    {
        /// <summary>
        /// BackendService searches a command's answer for this name to reject its promise after
        /// these events are applied.
        /// </summary>
        public const string CooldownErrorEvent = "cooldownError";

        private readonly Player _player;
        private readonly CooldownController _cooldownController;
        private readonly PlayerUpdatedSignal.Trigger _playerUpdatedTrigger;
        private readonly ContentUpdatedSignal.Trigger _contentUpdatedTrigger;
        private readonly PlayerJobsUpdatedSignal.Trigger _playerJobsUpdatedTrigger;
        private readonly PlayerJobStartedSignal.Trigger _playerJobStartedTrigger;
        private readonly JobStartedEventSignal.Trigger _jobStartedTrigger;
        private readonly JobCompletedTaskEventSignal.Trigger _jobCompletedTaskTrigger;
        private readonly CooldownErrorSignal.Trigger _cooldownErrorTrigger;

        public BackendEventResponseHandler(Player player, CooldownController cooldownController,
            PlayerUpdatedSignal.Trigger playerUpdatedTrigger, ContentUpdatedSignal.Trigger contentUpdatedTrigger,
            PlayerJobsUpdatedSignal.Trigger playerJobsUpdatedTrigger, PlayerJobStartedSignal.Trigger playerJobStartedTrigger,
            JobStartedEventSignal.Trigger jobStartedTrigger, JobCompletedTaskEventSignal.Trigger jobCompletedTaskTrigger,
            CooldownErrorSignal.Trigger cooldownErrorTrigger)
        {
            _player = player;
            _cooldownController = cooldownController;
            _playerUpdatedTrigger = playerUpdatedTrigger;
            _contentUpdatedTrigger = contentUpdatedTrigger;
            _playerJobsUpdatedTrigger = playerJobsUpdatedTrigger;
            _playerJobStartedTrigger = playerJobStartedTrigger;
            _jobStartedTrigger = jobStartedTrigger;
            _jobCompletedTaskTrigger = jobCompletedTaskTrigger;
            _cooldownErrorTrigger = cooldownErrorTrigger;
        }

        public void HandleEvents(List<EventsResponseVO.Event> events)
        {
            // A null or empty list returns without firing PlayerUpdatedSignal.
            if (events == null || events.Count == 0) return;
            foreach (var e in events) HandleEvent(e);
            // Fired only after the loop, so listeners see the whole batch; an exception thrown by
            // any event ends the loop before this line.
            _playerUpdatedTrigger.Fire();
        }

        private void HandleEvent(EventsResponseVO.Event e)
        {
            var state = _player.PlayerState;
            // An event without data gets an empty object; data that is not valid JSON makes
            // JObject.Parse throw.
            var data = string.IsNullOrEmpty(e.data) ? new JObject() : JObject.Parse(e.data);
            switch (e.name)
            {
                case "credits":
                    // The amount is added to the current credits, e.g. 150 credits plus an amount
                    // of 50 gives 200.
                    state.credits += (int)data["amount"];
                    break;
                case "swordUnlock":
                    var swordId = (uint)data["swordId"];
                    var sword = state.swords.FirstOrDefault(s => s.id == swordId);
                    // An unknown sword is first added at level 1, then amount and levelUp are
                    // added. For example, a new sword with amount 120 and levelUp 1 ends at xp
                    // 120, level 2. Missing keys count as 0 through the nullable casts.
                    if (sword == null) state.swords.Add(sword = new PlayerStateVO.SwordState { id = swordId, level = 1 });
                    sword.xp += (int?)data["amount"] ?? 0;
                    sword.level += (int?)data["levelUp"] ?? 0;
                    _contentUpdatedTrigger.Fire(swordId);
                    break;
                case "contentItemUnlock":
                    var itemId = (uint)data["contentItemId"];
                    var type = (string)data["type"];
                    // The id and type pair is stored once; a repeated unlock still fires
                    // ContentUpdatedSignal.
                    if (!state.unlocks.Any(u => u.id == itemId && u.type == type)) state.unlocks.Add(new PlayerStateVO.ContentUnlock { id = itemId, type = type });
                    _contentUpdatedTrigger.Fire(itemId);
                    break;
                case "jobStarted":
                    var started = data.ToObject<EventsResponseVO.Event.JobStartedData>();
                    // Removing first keeps one entry per job id, and the job is re-added as a new
                    // JobState without any earlier task number.
                    state.activeJobs.RemoveAll(j => j.id == started.jobId);
                    state.activeJobs.Add(new PlayerStateVO.JobState { id = started.jobId });
                    _jobStartedTrigger.Fire(started);
                    _playerJobStartedTrigger.Fire(started.jobId);
                    _contentUpdatedTrigger.Fire(started.jobId);
                    _playerJobsUpdatedTrigger.Fire();
                    break;
                case "jobCompletedTask":
                    var completedTask = data.ToObject<EventsResponseVO.Event.JobCompletedTaskData>();
                    var job = state.activeJobs.FirstOrDefault(j => j.id == completedTask.jobId);
                    // Only a job that is already active records the task number, but both signals
                    // fire even when it is not active.
                    if (job != null) job.nr = completedTask.task;
                    _contentUpdatedTrigger.Fire(completedTask.jobId);
                    _jobCompletedTaskTrigger.Fire(completedTask);
                    break;
                case "jobStopped":
                case "jobCompleted":
                    var jobId = (uint)data["jobId"];
                    state.activeJobs.RemoveAll(j => j.id == jobId);
                    // Both events take the job out of activeJobs; only jobCompleted also records
                    // it in completedJobs, and at most once.
                    if (e.name == "jobCompleted" && !state.completedJobs.Contains(jobId)) state.completedJobs.Add(jobId);
                    _contentUpdatedTrigger.Fire(jobId);
                    _playerJobsUpdatedTrigger.Fire();
                    break;
                case "trophyUnlock":
                    // No signal of its own fires here; only the batch's PlayerUpdatedSignal
                    // reports the new trophy.
                    AddOnce(state.trophies, (uint)data["trophyId"]);
                    break;
                case "cooldown":
                    _cooldownController.SetCooldown((uint)data["cooldownId"], (int)data["duration"]);
                    break;
                case CooldownErrorEvent:
                    // Sets the cooldown exactly as a plain cooldown event does, then also fires
                    // CooldownErrorSignal with the same id and duration.
                    _cooldownController.SetCooldown((uint)data["cooldownId"], (int)data["duration"]);
                    _cooldownErrorTrigger.Fire((uint)data["cooldownId"], (int)data["duration"]);
                    break;
                default:
                    // An unknown name leaves the state untouched, and the loop goes on with the
                    // next event.
                    Debug.Log("Backend event not handled: " + e.name + " " + e.data);
                    break;
            }
        }

        private static void AddOnce(List<uint> list, uint id)
        {
            if (!list.Contains(id)) list.Add(id);
        }
    }
}
