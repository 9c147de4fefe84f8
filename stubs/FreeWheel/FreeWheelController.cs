// Stand-in for the FreeWheel ad SDK's Unity component: a plain MonoBehaviour with no native SDK behind it.
// A requested ad reports the SDK's callbacks one per frame, from REQUEST_STARTED through SHOW_ENDED.
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class FreeWheelController : MonoBehaviour
{
    private static readonly string[] AdCallbacks = { "REQUEST_STARTED", "REQUEST_ENDED", "SLOT_LOADED", "SHOW_STARTED", "SHOW_ENDED" };

    public UnityEvent<string> OnFreeWheelCallback = new UnityEvent<string>();

    /// <summary>Nothing to set up without the native SDK.</summary>
    public void Init()
    {
    }

    public void RequestLoadingAd()
    {
        StartCoroutine(ShowAd());
    }

    public void RequestPrerollAd()
    {
        StartCoroutine(ShowAd());
    }

    private IEnumerator ShowAd()
    {
        foreach (var callback in AdCallbacks)
        {
            yield return null;
            OnFreeWheelCallback.Invoke(callback);
        }
    }
}
