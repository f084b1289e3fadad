/*
 * Runs the post-fight sequence as a chain of timed callbacks, with two fade flags stepped in
 * Update. Play saves the defeat, fades out, destroys the current scene and loads 007TrialRun
 * additively. The first fade-in then leads to SceneChangeComplete: quake, rubble, the actor
 * sequence, and a slower fade to black with sequenceActive set. That second fade restores the
 * player and refreshes barriers, and its fade-in removes the fade screen and this object.
 * sequenceActive picks which branch each fade end takes.
 */
using UnityEngine;
using System.Collections;
using System;
using Boo.Lang;

[Serializable]
public class OlegOrbSequence : MonoBehaviour {
	
	OrbSounds localSoundConfig;
	
	/// <summary>
	/// Each Awake overwrites this, so the last instance to wake is the one reachable here.
	/// </summary>
	[System.NonSerialized]
	public static OlegOrbSequence controller;
	
	public ParticleSystem hitBottomParticles;
	
	public float fadeSpeed=2f; 
	public Renderer fadeScreen;
	
	public Transform targetPlayerPoint;
	
	public ActorManager olegActorManager;
	public exSpriteAnimation rubble;
	public exSpriteAnimation smoke;
	
	public Collider fakeFloor;
	
	public float lengthOfOlegSequence;
	
	public float waitTimeAtBlack=2f;
	public Transform playerDeadObject;
	
	public GameObject orbSpecificVisuals;
	
	GameObject originalScene;
	
	bool fadeToBlack;
	
	bool fadeFromBlack;
	
	bool sequenceActive;
	
	CameraRail _rail1;
	CameraRail _rail2;
	
	/// <summary>
	/// Holds only the player renderers that were on when they were hidden, so that just those are
	/// turned back on.
	/// </summary>
	List<Renderer> deactivatedPlayerRenderers;
	
	public AudioSourcePool audioSources;
    public void Awake() {
        localSoundConfig = SoundConfig.config.bosses.orb;
		controller = this;
	}
	
	public void Play(CameraRail rail1, CameraRail rail2){
		_rail1=rail1;
		_rail2=rail2;
		
		SavedGame.SaveBossDefeat(Boss.GuerickesOrb);
		
		hitBottomParticles.Play();
		
		Player.player.transform.position = targetPlayerPoint.position;
		
		CameraController.controller.cam.animation.Play("QuakeExtreme");
		Delay(1f,new ActionCallable(delegate(){
			Player.player.metaSuitCancelAttack();
			
			// Detaching first keeps this object alive when the old scene root is destroyed below,
			// since destroying a parent also destroys its children.
			originalScene = transform.parent.gameObject;
			transform.parent=null;
			
			fadeToBlack=true;
			// Parenting the fade screen to the camera keeps it in view while the camera moves.
			fadeScreen.transform.parent=CameraController.controller.cam.transform;
			
			Delay(0.5f,new ActionCallable(delegate(){
				Destroy(originalScene);
				Vector3 playerPosition = Player.player.CameraTrackingPosition();
				
				Debug.Log("Position should be "+playerPosition);

				// Keeps the camera's own depth, so only x and y follow the player.
				playerPosition = new Vector3(playerPosition.x,playerPosition.y,CameraController.controller.transform.position.z);
				
				CameraController.controller.FixToPosition(playerPosition,2f);
				
				Scene.preorderedScene = "007TrialRun";
				StartCoroutine(WaitForSceneLoad());
			}));
		}));
	}
	
	public void Update () {		
		if(fadeToBlack){
			// Starting from alpha 0, the default speed 2 reaches 1 in 0.5 s. After fadeSpeed is
			// divided by 3, it takes 1.5 s.
			float a = fadeScreen.material.color.a+Time.deltaTime*fadeSpeed;
			Color color = fadeScreen.material.color;
			color.a = a;
			fadeScreen.material.color=color;
			
			if(fadeScreen.material.color.a >= 1){
				fadeToBlack=false;
				// On the first fade sequenceActive is false, so the player is hidden. On the
				// second fade, the player is restored after waitTimeAtBlack.
				if(sequenceActive)
					Delay(waitTimeAtBlack,new ActionCallable(delegate(){
						fadeFromBlack=true;
						SetPlayerMeshes(true);
						orbSpecificVisuals.SetActive(false);
						RefreshBossBarriers();
					}));
				else
					FadeComplete();
			}
		}
		
		if(fadeFromBlack){
			// This fades in three times as fast. At speed 2, alpha drops from 1 to 0 in about 0.17
			// s.
			float a = fadeScreen.material.color.a-Time.deltaTime*fadeSpeed*3;
			Color color = fadeScreen.material.color;
			color.a = a;
			fadeScreen.material.color=color;
			
			if(fadeScreen.material.color.a <= 0){
				fadeFromBlack=false;
				// The first fade-in (after the scene load) starts SceneChangeComplete. The second
				// one ends the sequence and destroys this object.
				if(sequenceActive){
					PlayerInputController.controller.Unblock();
					
					Destroy(fadeScreen.gameObject);
					Destroy(gameObject);
				}else
					SceneChangeComplete();
			}
		}
	}
	
	public void FadeComplete(){
		CameraController.LeaveRail(_rail1);
		CameraController.LeaveRail(_rail2);
		SetPlayerMeshes(false);
	}
	
	public void SceneChangeComplete(){
		CameraController.controller.cam.animation.Play("QuakeExtreme");
		// Jumps the quake to 30 percent of its length instead of starting it from the beginning.
		CameraController.controller.cam.animation["QuakeExtreme"].normalizedTime=.3f;
		
		Delay(0.5f,new ActionCallable(delegate(){
			CameraController.controller.Release();
			rubble.PlayDefault();
			smoke.PlayDefault();	
			SoundConfig.play(audioSources.GetIdle(),localSoundConfig.finalSmashIntoTower,SoundPriority.Default);

			Delay(6f,new ActionCallable(delegate(){						
				olegActorManager.PlayAll();
				Delay(lengthOfOlegSequence,new ActionCallable(delegate(){
					fadeSpeed/=3;
					fadeToBlack=true;
					
					Vector3 position = playerDeadObject.position;
					
					// The two-argument Vector3 sets z to 0.
					Player.player.transform.position =
						new Vector3(position.x,position.y);
					
					sequenceActive=true;
				}));
			}));
		}));
	}
    /// <summary>
    /// Yielding the async load resumes this only after 007TrialRun has finished loading. The
    /// fade-in then starts 0.5 s later.
    /// </summary>
    public IEnumerator WaitForSceneLoad() {
		yield return Application.LoadLevelAdditiveAsync("007TrialRun");
		Delay(0.5F, new ActionCallable(delegate() {
			fakeFloor.enabled = false;
			fadeFromBlack=true;
			
			GameObject rubble = GameObject.Find("OrbRubblePersistent");
			if(rubble)
				rubble.SetActive(false);
			else
				Debug.LogWarning("Unable to find OrbRubblePersistent in scene 007TrialRun. Did saving fail?");
		}));
	}
	
	/// <summary>
	/// Call this with false before calling it with true, because the list is only created on the
	/// false path.
	/// </summary>
	public void SetPlayerMeshes(bool state){
		if(state){
			MenuPrefabLoader.loader.menuBlocked=false;
			Player.player.UnBlockMovement();
			
			foreach(Scene s in Scene.allScenes){
				// If several scenes share this name, the last one matched sets the checkpoint.
				if(s.gameObject.name=="007TrialRun")
					Player.player.checkpoint = s.checkpoints[0];
			}
			
			foreach(Renderer r in deactivatedPlayerRenderers){
				r.enabled=true;
			}
			
		}else{
			MenuPrefabLoader.loader.menuBlocked=true;
			Player.player.BlockMovement();
			
			GameObject player = Player.player.gameObject;
			
			MeshRenderer[] renderers = player.gameObject.transform.GetComponentsInChildren<MeshRenderer>();
			deactivatedPlayerRenderers = new List<Renderer>();
			foreach(MeshRenderer r in renderers){
				// Renderers that were already off are hidden too, but they are not recorded, so
				// they stay off later.
				if(r.enabled)deactivatedPlayerRenderers.Add(r);
				r.enabled=false;
			}
		}
	}
	
	public void RefreshBossBarriers() {
		// Finds the trigger by object name and presses it.
		GameObject refreshTrigger = GameObject.Find("bossBarrierActivator");
		PBTrigger trigger = refreshTrigger.GetComponent<PBTrigger>();
		trigger.PushButton();
	}
	
	/// <summary>
	/// Callbacks run from coroutines on this component, so they stop if this object is destroyed
	/// first.
	/// </summary>
	public void Delay(float delay, ICallable f){
		StartCoroutine(Waiter(delay,f));
	}
	
	public IEnumerator Waiter(float delay, ICallable f){
		yield return new WaitForSeconds(delay);
		f.Call(new object[0]);
	}
	
	/// <summary>
	/// Lets a System.Action be passed where a Boo ICallable is expected. Arguments are ignored and
	/// null is returned.
	/// </summary>
	class ActionCallable : ICallable {
		readonly System.Action action;
		
		public ActionCallable(System.Action action){
			this.action = action;
		}
		
		public object Call(object[] args){
			action();
			return null;
		}
	}
}
