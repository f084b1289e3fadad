/*
 * Spawns copies of a template object at this transform on a timed loop and keeps up to units live
 * copies per token. Each spawner registers itself in a static map under its SpawnerToken string.
 * The SpawnerChild added to each copy counts live copies per token and calls Another when the copy
 * dies, which schedules a replacement. Scene callbacks start and stop spawning unless
 * ignoreSceneState is set, and a spawner with no Scene above it starts itself in Start. Stopping
 * destroys non-independent copies; independent copies are parented to the scene root and kept.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang;
using System.Collections.Generic;

[Serializable]
[RequireComponent (typeof (SpawnerToken))]
public class Spawner : SceneBehaviour
{
	[Serializable]
	public class WaitingTarget
	{
		private float _seconds;
		private GameObject _target;
		
		public float seconds { get { return _seconds; } set { _seconds = value; } }
		public GameObject target { get { return _target; } set { _target = value;} }
	}
	
	public GameObject target;
	
	public bool independents = false;
	
	public int units = 1;
	
	public float firstWaitSeconds = 0f;
	
	/// <summary>
	/// Gap between spawns, floored at 0.1 s in the loop; StartLoop also waits out what remains of
	/// it after a respawn request.
	/// </summary>
	public float waitSeconds = 6;
	/// <summary>
	/// Lifetime of each copy before WaitAndDestroy removes it; 0 turns the timer off.
	/// </summary>
	public float liveSeconds = 5;
	
	public Vector3 startSpeed = Vector3.zero;
	/// <summary>
	/// Each copy's x and y scale is multiplied by a random factor between 1 and 1 + randomFactor.
	/// </summary>
	public float randomFactor;
	
	public bool dontRespawn;
	public bool ignoreSceneState;
	public bool spawnDuringSceneLoad;
	/// <summary>
	/// Not serialized; while set, the scene callbacks do not start the spawner.
	/// </summary>
	[NonSerialized] public bool manualStart;
	
	private SpawnerToken _token;
	public string token
	{
		get
		{
			if( ! _token )
			{
				_token = GetComponent<SpawnerToken>();
			}
			if( ! _token ) { return string.Empty; }
			return _token.ToString();
		}
	}
	
	private int unitsLeft = 0;
	private bool makeInitialWait = true;
	private bool stopped = false;
	
	private float lastSpawn;
	
	private Boo.Lang.List<GameObject> targets;
	private Scene scene;
	/// <summary>
	/// Static and shared across scenes; the last spawner to Awake with a given token replaces
	/// earlier ones.
	/// </summary>
	[NonSerialized] private static Dictionary<string, Spawner> allSpawners = new Dictionary<string, Spawner>();
	
	public static Spawner GetByToken( string t )
	{
		Spawner s = null;
		allSpawners.TryGetValue( t, out s );
		return s;
	}
	
	public IEnumerator WaitAndDestroy( WaitingTarget wt )
	{
		yield return new WaitForSeconds( wt.seconds );
		Destroy ( wt.target );
		// Also drops the copy from targets, so SpawnerStop does not visit it again.
		targets.Remove( wt.target );
	}
	
	public void NewTarget()
	{
		if( ! target ) { return; }
		
		GameObject m = (GameObject) Instantiate( target, transform.position, transform.rotation );
		m.SetActive(true);
		
		if (independents)
		{
			// If the root has no Scene, the copy becomes a top-level object.
			m.transform.parent = scene ? scene.transform : null;
			// Independent spawns are reparented to the scene root (the top level without a scene)
			// and survive SpawnerStop.
			m.AddComponent<Traveler>();
		}
		else
		{
			m.transform.parent = transform;
		}

		// Example: randomFactor 0.5 and Random.value 0.4 give dV 1.2, so the x and y scale grow by
		// 20%.
		float dV = 1 + (UnityEngine.Random.value * randomFactor);		
		Vector3 scale = m.transform.localScale;
		scale.x *= dV;
		scale.y *= dV;
		m.transform.localScale = scale;

		Attractor a = m.GetComponent<Attractor>();
		if (a)
		{
			// Mass and attractor strength grow with area: dV 1.2 multiplies both by 1.44.
			float squareV = dV * dV;
			
			m.rigidbody.mass *= squareV;
			a.strength *= squareV;
		}
		
		SpawnerChild sc = m.AddComponent<SpawnerChild>();
		sc.spawner = this;
		sc.rigidbody.velocity = startSpeed;
		
		lastSpawn = Time.time;
		targets.Push(m);
		
		if (liveSeconds != 0) 
		{
			// The timer runs on this spawner, so the StopAllCoroutines in SpawnerStop also cancels
			// pending timeouts.
			StartCoroutine("WaitAndDestroy", new WaitingTarget() { seconds = liveSeconds, target = m });
		}
	}
	
	public void Another()
	{
		if( !dontRespawn )
		{
			// While a loop still has units pending, one more is added to it; only a count of zero
			// starts a new loop.
			if( unitsLeft != 0 ) { unitsLeft += 1; }
			else
			{
				unitsLeft = 1;
				
				if( !stopped && gameObject.activeInHierarchy) { StartCoroutine("StartLoop"); }
			}
		}
	}

	public IEnumerator StartLoop()
	{
		// The first run after SpawnerStart waits firstWaitSeconds. Later runs wait out what
		// remains of waitSeconds since the last spawn: waitSeconds 6 with 2 s elapsed gives a 4 s
		// wait.
		if( makeInitialWait )
		{
			makeInitialWait = false;
			yield return new WaitForSeconds( firstWaitSeconds );
		}
		else if(lastSpawn != 0 && Time.time - lastSpawn < waitSeconds) {
			yield return new WaitForSeconds( waitSeconds - (Time.time - lastSpawn) );		
		}
		else
		{

			// With no earlier spawn, or a gap already past waitSeconds, it waits only one frame.
			yield return null;
		}
		
		while( unitsLeft > 0 )
		{
			NewTarget();
			yield return new WaitForSeconds( Mathf.Max( 0.1f, waitSeconds ) );
			// unitsLeft drops only after the wait, so a call to Another during the wait sees a
			// non-zero count and adds to this loop instead of starting a second one.
			unitsLeft -= 1;
		}
	}
	
	public void Awake()
	{
		// Registers under the token as it reads at Awake; changing the token later does not
		// register it again.
		allSpawners[token] = this;
		
		targets = new Boo.Lang.List<GameObject>();
		// Checks only the root transform for a Scene, unlike the parent walk in Start.
		scene = transform.root.GetComponent<Scene>();
	}
	
	public void Start()
	{
		bool foundScene = false;
		Transform check = transform.parent;
		while( check )
		{
			if( check.GetComponent<Scene>() )
			{
				foundScene = true;
				break;
			}
			check = check.parent;
		}
		
		// If that's Parent-less, we obviously don't really have a Scene on top.
		// Although we don't get an OnSceneEnter, we should still spawn stuff.
		if( !foundScene )
		{
			OnSceneEnter();
		}
	}
	
	/// <summary>
	/// Set when OnSceneInit has already started spawning, so OnSceneEnter skips its start;
	/// SpawnerStop clears it.
	/// </summary>
	private bool spawnedDuringLoad = false;
	public override void OnSceneInit()
	{
		if( spawnDuringSceneLoad )
		{
			if( !ignoreSceneState && !manualStart) { SpawnerStart(); spawnedDuringLoad = true; }
		}
	}
	
	public override void OnSceneEnter()
	{
		if( !spawnedDuringLoad )
		{
			if( !ignoreSceneState && !manualStart) { SpawnerStart(); }
		}
	}
	
	public void SpawnerStart()
	{
		stopped = false;
		makeInitialWait = true;
		lastSpawn = 0;
		
		unitsLeft = units;
		// Copies still alive count against units: units 3 with 1 live copy spawns 2.
		unitsLeft -= SpawnerChild.Count(token);
		
		// A loop still running from an earlier start is replaced, not doubled.
		StopCoroutine("StartLoop");
		// This checks activeSelf, while Another checks activeInHierarchy.
		if( this.gameObject.activeSelf ) { StartCoroutine("StartLoop"); }
	}
	
	public override void OnSceneExit()
	{
		if( !ignoreSceneState ) { SpawnerStop(); }
	}
	
	public void SpawnerStop()
	{
		spawnedDuringLoad = false;
		stopped = true;
		StopAllCoroutines();
		
		if( !independents )
		{
			foreach( GameObject m in targets )
			{
				Destroy(m);
			}
		}
	}
	
	public void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "Spawner.png", true);
	}
}
