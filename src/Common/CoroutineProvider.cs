using UnityEngine;

namespace Common
{
    /// <summary>
    /// A behaviour on a lasting object that runs coroutines for services that are not behaviours.
    /// </summary>
    public class CoroutineProvider : MonoBehaviour, ICoroutineProvider
    {
    }
}
