/*
 * While isActive is set, slides the cannon along x toward the player's x at moveSpeed per second
 * without overshooting. It fires the BeamCannon each time it arrives over the player, and
 * StaffTimer stops the beam after beamDuration.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class KingXCannon : KingBossElement
{
	public float moveSpeed = 10;
	public float beamDuration = 0.5f;
	public Animation anim;
	/// <summary>
	/// Not changed in this class; tracking and firing happen only while it is true.
	/// </summary>
	public bool isActive;
	
	private Transform locTrans;
	private BeamCannon beamCannon;
	/// <summary>
	/// Remembers whether the cannon was over the player last frame, so the beam starts only on
	/// arrival.
	/// </summary>
	private bool overPlayer;
	
	public void Awake ()
	{
		locTrans = transform;
		beamCannon = GetComponent<BeamCannon>();
	}
	
	public void Update ()
	{
		if (isActive)
		{
			float speed = moveSpeed * Time.deltaTime;
			
			float jTransformX = Player.player.transform.position.x;
			float kTransformX = locTrans.position.x;
			
			if (jTransformX > kTransformX)
			{
				// Moves by speed unless the gap is smaller, in which case it snaps to the player's
				// x. Example: speed 0.2 with a gap of 0.15 lands exactly on the player.
				if (speed < (jTransformX - kTransformX))
					locTrans.position = new Vector3(locTrans.position.x + speed, locTrans.position.y, locTrans.position.z);
				else
					locTrans.position = new Vector3(jTransformX, locTrans.position.y, locTrans.position.z);
			}
			
			if (jTransformX < kTransformX)
			{
				if (speed < (kTransformX - jTransformX))
					locTrans.position = new Vector3(locTrans.position.x - speed, locTrans.position.y, locTrans.position.z);
				else
					locTrans.position = new Vector3(jTransformX, locTrans.position.y, locTrans.position.z);
			}
			// Distance uses x read before this frame's move; it fires once each time it comes over
			// the player, not again in the frames it stays there.
			float dist = Mathf.Abs(kTransformX - jTransformX);
			if (dist < 0.1f && !overPlayer)
			{
				beamCannon.StartStaff();
				StartCoroutine(StaffTimer());
			}
			overPlayer = dist < 0.1f;
		}
	}
	
	/// <summary>
	/// Every arrival starts its own timer, so each beam start gets its own StopStaff call
	/// beamDuration later.
	/// </summary>
	public IEnumerator StaffTimer ()
	{
		yield return new WaitForSeconds(beamDuration);
		beamCannon.StopStaff();
	}
}
