// Stand-in for the FreeWheel ad SDK's Unity component: a plain MonoBehaviour with no native SDK behind it.
// A requested ad reports the SDK's callbacks one per frame, by default REQUEST_STARTED through SHOW_ENDED.
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class FreeWheelController : MonoBehaviour
{
    /// <summary>The callbacks a request reports; a host may name others (e.g. REQUEST_FAILED).</summary>
    public string[] Callbacks = { "REQUEST_STARTED", "REQUEST_ENDED", "SLOT_LOADED", "SHOW_STARTED", "SHOW_ENDED" };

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
        foreach (var callback in Callbacks)
        {
            yield return null;
            OnFreeWheelCallback.Invoke(callback);
        }
    }
}
