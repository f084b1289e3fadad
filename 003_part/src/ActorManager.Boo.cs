/*
 * Plays a list of timed actions on scene objects: starting or stopping a sprite or legacy
 * animation, enabling, disabling or toggling an object, fading its material alpha, or calling its
 * push-button listeners. Awake waits delayAwake, starts each actor as a coroutine that fires after
 * that actor's delay, and with loop set schedules a call back into Awake. DoThis finds each
 * actor's object from its reference, the name cache or GameObject.Find, then branches on the actor
 * type.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ActorManager : MonoBehaviour {
	public bool loop;
	public float restartAfter;
	public bool playOnAwake;
	public float delayAwake;
	public List<Actor> allActors;
	
	//A dictionary that maps gameobject names to an actual gameobject. This avoids (as much as possible at least) to perform Find()calls,
	// as they are very slow and predictable.
	Dictionary<string, GameObject> gameObjectHintCache;
	
	public void Awake (){
		// Stopping everything first lets a restart cancel pending plays, timed stops and fades; an
		// actor whose delay exceeds restartAfter is cut off before it plays.
		StopAllCoroutines();
		StartCoroutine(this.DelayAwake());
	}
	
	public IEnumerator DelayAwake (){
		yield return new WaitForSeconds(delayAwake);
		if(playOnAwake) PlayAll();
		// One cycle lasts delayAwake plus restartAfter: with 1 and 5, actors start at 1 s, Awake
		// runs again at 6 s and they start again at 7 s.
		if(loop) StartCoroutine(this.RestartAfter(restartAfter));
	}
	
	public void PlayAll (){
		if(allActors != null)
			foreach(Actor act in allActors){
				if(act!=null)
					StartCoroutine(this.PlayAnim(act));
			}
	}
	
	public IEnumerator PlayAnim (Actor act){
		yield return new WaitForSeconds(act.delay);
		DoThis(act, ThingToDo.Play);
		yield break;
	}
	
	public IEnumerator WaitAndStop (Actor act){
		yield return new WaitForSeconds(act.length);
		DoThis(act, ThingToDo.Stop);
		yield break;
	}
	
	public void DoThis (Actor act, ThingToDo thing){
			
		if(!act.actor){
			// On a miss TryGetValue sets act.actor to null; a null actorHint makes this lookup
			// throw.
			gameObjectHintCache.TryGetValue(act.actorHint, out act.actor);
			
			if(!act.actor){
				var foundActor = GameObject.Find(act.actorHint);
				if(foundActor){
					// The found object is kept on the Actor too, so later calls skip both lookups.
					gameObjectHintCache[act.actorHint] = foundActor;
					act.actor = foundActor;
				}
			}		
		}
		
		// Only the two animation types read thing; the others act the same for Play and Stop.
		if ( act.type == Actor.ActorAnimType.ex2dAnimation){
			var obExAni = act.actor.GetComponent<exSpriteAnimation>();
			if(thing == ThingToDo.Play){
				obExAni.Play(act.name);
				// A positive length schedules a Stop that many seconds after the clip starts.
				if(act.length > 0)
					StartCoroutine(this.WaitAndStop(act));
			}else if(thing == ThingToDo.Stop)
				obExAni.Stop();
		}else if(act.type == Actor.ActorAnimType.UnityAnimation){
			var UnityAni = act.actor.GetComponent<Animation>();
			if(thing == ThingToDo.Play){
				UnityAni.Play(act.name);
				if(act.length > 0)
					StartCoroutine(this.WaitAndStop(act));
			}else if(thing == ThingToDo.Stop)
				UnityAni.Stop();
		}else if(act.type == Actor.ActorAnimType.EnableObject){
			if(act.actor) act.actor.SetActive(true);
			else Debug.LogWarning("Missing object in actor manager", this);
		}else if(act.type == Actor.ActorAnimType.DisableObject){
			if(act.actor) act.actor.SetActive(false);
			else Debug.LogWarning("Missing object in actor manager", this);
		}else if(act.type == Actor.ActorAnimType.ToggleObject){
			act.actor.SetActive(!act.actor.activeSelf);
		}else if(act.type == Actor.ActorAnimType.FadeInn){

			StartCoroutine(this.FadeIn(act, Time.time, Time.time + act.length));
			
		}else if(act.type == Actor.ActorAnimType.FadeOut){
			
			StartCoroutine(this.FadeOut(act, Time.time, Time.time + act.length));
			
		}else if(act.type == Actor.ActorAnimType.PushButton){
			foreach(MonoBehaviour behaviour in act.actor.GetComponents<MonoBehaviour>()){
				IPBListener listener = behaviour as IPBListener;
				if(listener != null)
					listener.OnPushButton();
			}
		}
	}

	public ActorManager(){
	gameObjectHintCache = new Dictionary<string, GameObject>();
	}
	[System.Serializable]
	public enum ThingToDo {
		Play,
		Stop
	}

	public IEnumerator RestartAfter (float delay){
		yield return new WaitForSeconds(delay);
		Awake();
		yield break;
	}

	/// <summary>
	/// Alpha climbs from 0 to 1 over start to end (at once for a zero length); the loop ends once
	/// alpha reaches 0.999.
	/// </summary>
	public IEnumerator FadeIn (Actor act, float start, float end){
		do{
			yield return null;

			Color newCol = act.actor.renderer.material.color;
			newCol.a = Time.time < end ? Mathf.InverseLerp(start, end, Time.time) : 1f;
			act.actor.renderer.material.color = newCol;


		}while(act.actor.renderer.material.color.a <= 0.999f);
		yield break;
	}

	public IEnumerator FadeOut (Actor act, float start, float end){
		do{
			yield return null;
			
			Color newCol = act.actor.renderer.material.color;
			// Swapped bounds make alpha fall from 1 at start to 0 at end: a 2-second fade begun at
			// 10 s gives 0.5 at 11 s; with zero length InverseLerp returns 0 at once.
			newCol.a = Mathf.InverseLerp(end, start, Time.time);
			act.actor.renderer.material.color = newCol;
			
			
		}while(act.actor.renderer.material.color.a >= 0.001f);
		yield break;
	}
}

[System.Serializable]
public class Actor {
	public GameObject actor;
	public string actorHint;
	public ActorAnimType type;
	public string name;
	public float delay;
	public float length;
	
	[System.Serializable]
	public enum ActorAnimType {
		ex2dAnimation,
		UnityAnimation,
		EnableObject,
		DisableObject,
		ToggleObject,
		FadeInn, 
		FadeOut,
		PushButton
	}
}
