/*
 * Scales x and y by a curve sampled at game time, keeping z at 1.
 */
using UnityEngine;

public class LocalScaleOscilator : MonoBehaviour
{
    [SerializeField] private AnimationCurve _scaleCurve;

	void LateUpdate()
	{
		float val = _scaleCurve.Evaluate (Time.time);
		transform.localScale = new Vector3 (val, val, 1f);
	}
}
