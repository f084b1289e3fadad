/*
 * Plays the assigned roof particle system on request.
 */
using UnityEngine;

[System.Serializable]
public class NicoDoor : MonoBehaviour {
	public ParticleSystem roofParticles;

    public void PlayRoofParticles() {
        roofParticles.Play();
    }
}
