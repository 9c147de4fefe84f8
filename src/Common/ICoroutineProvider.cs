/*
 * Lets code start and stop Unity coroutines through any object with MonoBehaviour's matching
 * signatures.
 */
using System.Collections;

using UnityEngine;

namespace Common
{
	public interface ICoroutineProvider
    {
        Coroutine StartCoroutine (IEnumerator routine);
		void StopCoroutine(Coroutine routine);
	}
}
