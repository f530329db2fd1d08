/*
 * Ties a sound-effect object to this object's particle system: each frame it turns the object on
 * while the live particle count is above numberOfParticles and off when the count equals it.
 */
using UnityEngine;
using UnityEngine.Audio;

public class DSA_SparkParticleSFX : MonoBehaviour
{
    /* Private variables */

    [Header("SFX")]
    [SerializeField]
    private GameObject particleSFX;

    private ParticleSystem particleSystem;
    private int numberOfParticles;

    /* Private methods */

    private void Start()
    {
        particleSystem = this.transform.GetComponent<ParticleSystem>();
    }

    private void Update()
    {
        int partNum = particleSystem.particleCount;

        if(partNum > numberOfParticles)
        {
            particleSFX.SetActive(true);
        }

        // A count below numberOfParticles leaves the object in whatever state it had.
        if(partNum==numberOfParticles)
        {
            particleSFX.SetActive(false);
        }
    }
}
