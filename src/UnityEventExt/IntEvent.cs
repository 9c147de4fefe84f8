using System;
using UnityEngine.Events;

namespace UnityEventExt
{
    /// <summary>
    /// A UnityEvent carrying one int, e.g. the index picked in a carousel.
    /// </summary>
    [Serializable]
    public class IntEvent : UnityEvent<int>
    {
    }
}
