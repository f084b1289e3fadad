/*
 * Runs the large energy attack's timeline. LargeEnergyAttackStart raises the three emitters and
 * starts WaveTimer. WaveTimer waits, plays the first wave, moves the emitters to their next clips,
 * waits, plays the second wave, and finally lowers the side emitters, with each wait taken from
 * the configured delays. ResetFight returns all sprites and emitters to their reset clips,
 * disables every kill zone and stops the timeline.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class KingLargeEnergyAttackController : KingBossElement
{
	public King king;
	public float firstWaveDelay;
	public float firstWaveDuration;
	public float secondWaveDelay;
	public float secondWaveDuration;
	public Animation leftEmitter;
	public Animation rightEmitter;
	public Animation midEmitter;
	public exSpriteAnimation[] animationsFirstWave;
	public exSpriteAnimation[] animationsSecondWave;
	public Collider[] allKillzones;
	
	
	private float currentSpeed = 1.0f;
	
	public override void ResetFight ()
	{
		foreach (exSpriteAnimation a in animationsFirstWave)
		{
			a.Play("EnergyLargeAnimationReset");
		}
		foreach (exSpriteAnimation a in animationsSecondWave)
		{
			a.Play("EnergyLargeAnimationReset");
		}
		foreach (Collider c in allKillzones)
		{
			c.enabled = false;
		}
		leftEmitter.Play("GEmitterReset");
		rightEmitter.Play("GEmitterReset");
		midEmitter.Play("GEmitterReset");
		// Cancels any WaveTimer still running, so no later wave or emitter step fires after the
		// reset.
		StopAllCoroutines();
	}
	
	public override void LargeEnergyAttackStart ()
	{
		leftEmitter.Play("GEmitterUp");
		rightEmitter.Play("GEmitterUp");
		midEmitter.Play("GEmitterUp");
		StartCoroutine(WaveTimer());
	}
	
	public IEnumerator WaveTimer ()
	{
		// Wave speed grows by 0.1 for each life below 3. For example, livesLeft 3 gives 1.0 and
		// livesLeft 1 gives 1.2.
		currentSpeed = 1 + 0.1f * (3 - king.livesLeft);
		
		yield return new WaitForSeconds(firstWaveDelay);
		foreach(exSpriteAnimation a in animationsFirstWave)
		{
			a.PlayDefault();
			// The speed is written to the default clip's state right after it starts playing.
			a.defaultAnimation.speed = currentSpeed;
		}
		yield return new WaitForSeconds(firstWaveDuration);
		leftEmitter.Play("GEmitterLeftLevel2");
		rightEmitter.Play("GEmitterRightLevel2");
		midEmitter.Play("GEmitterDown");
		yield return new WaitForSeconds(secondWaveDelay);
		foreach(exSpriteAnimation a in animationsSecondWave)
		{
			a.PlayDefault();
			a.defaultAnimation.speed = currentSpeed;
		}
		yield return new WaitForSeconds(secondWaveDuration);
		leftEmitter.Play("GEmitterLeftDown");
		rightEmitter.Play("GEmitterRightDown");
	}
}
