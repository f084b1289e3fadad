/*
 * Relays each of its no-argument calls to a matching method on the Player component of the parent
 * object, so code acting on this child can reach the player's launch, punch, footstep, pickup and
 * crown handling.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationHandler : MonoBehaviour
{
	protected Player player;

	public AnimationHandler()
	{
	}

	public void Awake()
	{
		// Needs a parent holding a Player; without a parent, transform.parent is null and this
		// line throws.
		player = transform.parent.GetComponent<Player>();
	}

	public void launch()
	{
		player.endLaunch();
	}

	public void wallLaunch()
	{
		player.endWallLaunch();
	}

	public void punchUp()
	{
		player.endPunchUp();
	}

	public void punchForward()
	{
		player.endPunchForward();
	}

	public void punchDown()
	{
		player.endPunchDown();
	}

	public void footstepSound()
	{
		player.footstepSound();
	}

	public void footstepWallSound()
	{
		player.footstepWallSound();
	}

	public void handstepSound()
	{
		player.handstepSound();
	}

	public void removePickupObject()
	{
		player.OnRemovePickupObject();
	}

	public void throwCrown()
	{
		player.ThrowCrown();
	}
}
