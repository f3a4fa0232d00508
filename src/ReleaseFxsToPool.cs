/*
 * Hands the particle effect's object back to the resource manager once its particle system stops.
 */
using UnityEngine;
using Galnovo;

public class ReleaseFxsToPool : MonoBehaviour {
    public void OnParticleSystemStopped() {
        GKResourcesManager.Instance.ReleaseInstance(gameObject);
    }
}
