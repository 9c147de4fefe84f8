/*
 * Destroys its own GameObject one frame after Start begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyAfterStart : MonoBehaviour {

	private IEnumerator Start()
	{
		yield return null;

		Destroy (gameObject);
	}
}
