/*
 * Destroys its object once the watched sprite animation's default clip has had time to play
 * through once.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TrollSparkSelfDestruct : MonoBehaviour {

	public exSpriteAnimation animToWatch;
						
	public void Start () {
		AnimationClip action = animToWatch.defaultAnimation;
		float finishTime = action.length;
		StartCoroutine(SelfDestruct(finishTime));
	}

	public IEnumerator SelfDestruct(float waitLength){
		yield return new WaitForSeconds(waitLength);
		Destroy(this.gameObject);
	}

	/// <summary>
	/// This returns at once and has no effect.
	/// </summary>
	public void DirectExplosionOverride(){
		return;
	}

}
