using System.Collections.Generic;
using System.Linq;
using GalnoRex.Signals;
using UnityEngine;
using Zenject;

namespace Common
{
    /// <summary>
    /// Counts down cooldowns by id in real time and fires CooldownReadySignal when one ends.
    /// </summary>
    public class CooldownController : ITickable
    {
        private readonly Dictionary<uint, float> _endTimes = new Dictionary<uint, float>();
        private readonly CooldownReadySignal.Trigger _cooldownReadyTrigger;

        public CooldownController(CooldownReadySignal.Trigger cooldownReadyTrigger)
        {
            _cooldownReadyTrigger = cooldownReadyTrigger;
        }

        /// <summary>
        /// Seconds left, rounded up; 0 when the cooldown is not running.
        /// </summary>
        public int GetDuration(uint id)
        {
            float endTime;
            return _endTimes.TryGetValue(id, out endTime) ? Mathf.Max(0, Mathf.CeilToInt(endTime - Time.realtimeSinceStartup)) : 0;
        }

        public void SetCooldown(uint id, int seconds)
        {
            _endTimes[id] = Time.realtimeSinceStartup + seconds;
        }

        public void Clear()
        {
            _endTimes.Clear();
        }

        public void Tick()
        {
            foreach (var id in _endTimes.Where(c => c.Value <= Time.realtimeSinceStartup).Select(c => c.Key).ToList())
            {
                _endTimes.Remove(id);
                _cooldownReadyTrigger.Fire(id);
            }
        }
    }
}
