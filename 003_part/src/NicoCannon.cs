/*
 * Fires physics bullets from a spawn point at a set rate, optionally turning to face the player
 * while firing is on. A self-restarting coroutine creates one bullet per period until canFire is
 * cleared.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NicoCannon : MonoBehaviour {
    public GameObject bullet;
    public float bulletSpeed = 10;

    public Transform bulletSpawnPoint;

    public float bulletFrequency;
    public bool lookAtPlayer = false;
    bool canFire;

    public bool debugStartsOn = true;
    //=========================================
    public void Awake() {
    	if(debugStartsOn) {
    		canFire = true;
    		StartCoroutine(BulletLoop());
    	}
    }

    //=========================================
    public void StartFiring() {
    	canFire = true;
    	StartCoroutine(BulletLoop());
    }

    //=========================================
    public void StopFiring() {
    	// The running loop is not stopped here; it ends after its current wait, when it finds
    	// canFire false and does not restart.
    	canFire = false;
    }



    //=========================================
    public IEnumerator BulletLoop () {
        // The period is the inverse of the frequency: bulletFrequency 2 waits 0.5 seconds, and 0
        // gives an infinite float wait, so nothing fires.
        yield return new WaitForSeconds(1/bulletFrequency);
        if(canFire) {
            GameObject newBullet = Instantiate(bullet, bulletSpawnPoint.position, bulletSpawnPoint.rotation) as GameObject;
            // Pushes along the spawn point's local +x axis, so the spawn point's orientation sets
            // the firing direction.
            newBullet.rigidbody.AddForce(bulletSpawnPoint.TransformDirection(Vector3.right)*bulletSpeed);
            // Each shot schedules the next one, which makes a chain instead of a loop.
            StartCoroutine(BulletLoop());
        }
    }




	//=========================================
	public void Update () {
		// Turns toward the player only while firing is enabled and a player exists.
		if(lookAtPlayer && canFire) {
			if(Player.player) {
				transform.LookAt(Player.player.transform);
			}			
		}
	}
}
