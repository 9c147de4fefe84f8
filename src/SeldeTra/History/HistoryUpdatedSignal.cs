/*
 * A parameterless Zenject signal that HistoryController fires through the nested Trigger whenever
 * history changes.
 */
using Zenject;

namespace SeldeTra.History
{
    public class HistoryUpdatedSignal : Signal
    {
        public class Trigger : TriggerBase
        {
        }
    }
}
