/*
 * Destroys its GameObject once the assigned particle system stops with no particles left.
 */
using UnityEngine;

public class ParticleStopper : MonoBehaviour
{
    public ParticleSystem primarySystem;

    private void Update()
    {
		if (primarySystem.isStopped && primarySystem.particleCount == 0)
		    Destroy(gameObject);
    }
}
