/*
 * When the player, or an object with a given name, enters this box trigger, it plays "PushDown" on
 * button. It plays the named animation on all objects that move, or on one chosen at random, then
 * activates and deactivates the listed objects. fireOnce blocks later triggers.
 */
using System;

using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[Serializable]
public class PushButtonTrigger : MonoBehaviour {

	public GameObject button;
	public GameObject[] objectsThatMove;
	public GameObject[] objectsThatActivate;
	public GameObject[] objectsThatDeactivate;
	public bool fireOnce;
    /// <summary>
    /// When set, only an exact GameObject name match fires and the Player component is ignored.
    /// </summary>
    public bool triggerByNameInsteadOfByPlayer;
    public string nameToTriggerByIfTriggerByName = String.Empty;
	public string nameOfAnimationToPlay = "Move";
	/// <summary>
	/// Uses the exSpriteAnimation component's Play instead of the legacy animation.
	/// </summary>
	public bool useEx2DAnimationInsteadOfUnityAnimation;
	public bool chooseRandomThingToMove;
	public bool destroyAfterFireOnce;

	private System.Random rand;
    /// <summary>
    /// Cleared after the first firing when fireOnce is set.
    /// </summary>
    private bool isAbleToPlay;
	
	public void Awake()
	{
		rand = new System.Random();
        isAbleToPlay = true;
	}
	
	public void OnTriggerEnter(Collider collider)
	{
	    Player player = collider.GetComponent<Player>();
	    GameObject gameobject = collider.gameObject;
	    if ( (isAbleToPlay && player && !triggerByNameInsteadOfByPlayer ) || (isAbleToPlay && triggerByNameInsteadOfByPlayer && gameobject.name == nameToTriggerByIfTriggerByName) )
	    {
			if ( button ) button.animation.Play("PushDown");
			if ( chooseRandomThingToMove )
			{
				// Index from 0 to Length - 1.
				int randomIndex = rand.Next(0, objectsThatMove.Length);
				if ( useEx2DAnimationInsteadOfUnityAnimation ){
					exSpriteAnimation spriteAnimationComponent = (exSpriteAnimation)objectsThatMove[randomIndex].GetComponent (typeof(exSpriteAnimation));
					spriteAnimationComponent.Play(nameOfAnimationToPlay);
				} else {
					objectsThatMove[randomIndex].animation.Play(nameOfAnimationToPlay);
				}
			} else if ( objectsThatMove != null )
				for ( int i = 0; i < objectsThatMove.Length; i++ )
					if ( useEx2DAnimationInsteadOfUnityAnimation ) {
						exSpriteAnimation spriteAnimationComponent = (exSpriteAnimation)objectsThatMove[i].GetComponent (typeof(exSpriteAnimation));
						spriteAnimationComponent.Play(nameOfAnimationToPlay);
					} else {
						objectsThatMove[i].animation.Play(nameOfAnimationToPlay);
					}
	
			if ( objectsThatActivate != null )
				for ( int i = 0; i < objectsThatActivate.Length; i++ ) objectsThatActivate[i].SetActive(true);
	
			if ( objectsThatDeactivate != null )
				for ( int i = 0; i < objectsThatDeactivate.Length; i++ ) objectsThatDeactivate[i].SetActive(false);
				
	        if ( fireOnce ) isAbleToPlay = false;
	        // Destroys this object after any firing, whether or not fireOnce is set.
	        if ( destroyAfterFireOnce ) Destroy(gameObject);
	    }
	}
}
