/*
 * Gives a box-like scene object its charge visuals, sounds and death behaviour, driven by the
 * Attractor it requires. Awake registers this object as the Attractor's listener, sets a size
 * class from the BoxCollider if none was chosen, and registers the charge sounds for that class.
 * Charge callbacks swap the renderer material and push the same charge to every follower, with one
 * wave effect per outer change. The static wavesRunning flag is shared by all instances. Materials
 * come from a texture database keyed by the rounded scale, and collisions play impact sounds
 * picked by speed band and size class.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
[RequireComponent(typeof(Attractor))]
public class BasicAttractor : SceneBehaviour, IAttractorListener, IVulnerable
{
	/// <summary>
	/// Assigned in Awake from SoundConfig.config.box; the collision and charge sound code reads its
	/// clips.
	/// </summary>
	private BoxSounds localSoundConfig;
	public bool usesAudioSources = true;
	public enum SizeClassification { Small, Medium, Large, Long, Auto };
	/// <summary>
	/// Auto is replaced in Awake only when a BoxCollider exists; otherwise it stays Auto and falls
	/// into the default (Long) branch of every switch.
	/// </summary>
	public SizeClassification _classification = SizeClassification.Auto;
	/// <summary>
	/// Forces TryTexture to rebuild materials even when the size has not changed;
	/// OnChargeableChange sets it.
	/// </summary>
	private bool dirty = false;
	
	/// <summary>
	/// Size of the last texture set found in the database; used as the fallback key when a new size
	/// has no entry.
	/// </summary>
	[SerializeField]
	private int applied_texture_x = 1;
	[SerializeField]
	private int applied_texture_y = 1;
	
	[SerializeField]
	protected Attractor attractor;
	[SerializeField]
	protected AudioSourcePool audioSources;
	[SerializeField]
	public bool useSpecialMaterials = false;
	
	/// <summary>
	/// Each follower is given this object's new charge whenever OnChargeChange runs.
	/// </summary>
	public List<Attractor> followers = new List<Attractor>();
	public bool silentFollowers = false;
	
	public exSpriteAnimation destruction;
	public exSpriteAnimation smoke;
	public float eatingZPos;
	/// <summary>
	/// Keeps repeated Die calls from starting the destruction coroutine more than once.
	/// </summary>
	private bool destructing = false;
	
	/// <summary>
	/// The force flag is not read; both overloads behave the same.
	/// </summary>
	public override bool Die( CauseOfDeath cod, bool force) { return Die(cod); }
	public override bool Die( CauseOfDeath cod )
	{
		// With both animations set, removal is deferred to the coroutine, and later calls during
		// it return true without further work; otherwise the object is destroyed at once.
		if( destruction && smoke )
		{
			if( !destructing )
			{
				destructing = true;
				StartCoroutine( DestructionAnimation(cod) );
			}
		}
		else
			GameObject.Destroy(gameObject);
		return true;
	}
	
	/// <summary>
	/// Hides the renderer, then plays the destruct clip. An eaten object moves to eatingZPos
	/// instead of playing smoke. It waits for the longer clip and then destroys the object.
	/// </summary>
	public IEnumerator DestructionAnimation(CauseOfDeath cod)
	{
		renderer.enabled = false;
		destruction.Play("destruct");
		
		if( cod == CauseOfDeath.Eaten )
		{
			transform.position = new Vector3( transform.position.x, transform.position.y, eatingZPos );
		}
		else
			smoke.Play ("smoke");
		
		// The wait uses the smoke clip length even when smoke was not played; e.g. destruct 0.5 s
		// and smoke 0.8 s wait 0.8 s.
		yield return new WaitForSeconds( Mathf.Max( destruction.GetAnimation("destruct").length, smoke.GetAnimation("smoke").length) );
		Destroy(gameObject);
	}

	/// <summary>
	/// Plays nothing if the audio pool is busy or the relative speed is below noSpeed. Otherwise
	/// speeds under lowSpeed take the low sound, under mediumSpeed the medium sound, else the high
	/// sound. Hits from a Player use the impactPlayer clip for the size class. With thresholds of
	/// 1, 3 and 6, a speed of 4 picks the medium sound.
	/// </summary>
	public void OnCollisionEnter( Collision collision )
	{
		if( collision.gameObject.GetComponent<Player>() )
		{
			if( usesAudioSources)
				if( !audioSources.Busy() )
					if( collision.relativeVelocity.magnitude < SoundConfig.config.globalConfig.box.noSpeed ) { }
					else if(collision.relativeVelocity.magnitude < SoundConfig.config.globalConfig.box.lowSpeed )
						switch( _classification ) {
							case SizeClassification.Small: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactPlayerSmall, SoundConfig.config.globalConfig.box.impactLowSound, SoundPriority.Impact(transform.position) ); break;
							case SizeClassification.Medium: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactPlayerMedium, SoundConfig.config.globalConfig.box.impactLowSound, SoundPriority.Impact(transform.position) ); break;
							case SizeClassification.Large: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactPlayerLarge, SoundConfig.config.globalConfig.box.impactLowSound, SoundPriority.Impact(transform.position) ); break;
							// Covers Long and also an unclassified Auto object.
							default: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactPlayerLong, SoundConfig.config.globalConfig.box.impactLowSound, SoundPriority.Impact(transform.position) ); break;
						}
					else if(collision.relativeVelocity.magnitude < SoundConfig.config.globalConfig.box.mediumSpeed )
						switch( _classification ) {
							case SizeClassification.Small: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactPlayerSmall, SoundConfig.config.globalConfig.box.impactMediumSound, SoundPriority.Impact(transform.position) ); break;
							case SizeClassification.Medium: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactPlayerMedium, SoundConfig.config.globalConfig.box.impactMediumSound, SoundPriority.Impact(transform.position) ); break;
							case SizeClassification.Large: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactPlayerLarge, SoundConfig.config.globalConfig.box.impactMediumSound, SoundPriority.Impact(transform.position) ); break;
							default: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactPlayerLong, SoundConfig.config.globalConfig.box.impactMediumSound, SoundPriority.Impact(transform.position) ); break;
						}
					else
						switch( _classification ) {
							case SizeClassification.Small: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactPlayerSmall, SoundConfig.config.globalConfig.box.impactHighSound, SoundPriority.Impact(transform.position) ); break;
							case SizeClassification.Medium: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactPlayerMedium, SoundConfig.config.globalConfig.box.impactHighSound, SoundPriority.Impact(transform.position) ); break;
							case SizeClassification.Large: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactPlayerLarge, SoundConfig.config.globalConfig.box.impactHighSound, SoundPriority.Impact(transform.position) ); break;
							default: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactPlayerLong, SoundConfig.config.globalConfig.box.impactHighSound, SoundPriority.Impact(transform.position) ); break;
						}
		}
		else
		{
			// Same speed ladder as above, but any non-Player collider uses the impactGround clips.
			if( usesAudioSources )
				if( !audioSources.Busy() )
					if( collision.relativeVelocity.magnitude < SoundConfig.config.globalConfig.box.noSpeed ) {}
					else if(collision.relativeVelocity.magnitude < SoundConfig.config.globalConfig.box.lowSpeed )
						switch( _classification ) {
							case SizeClassification.Small: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactGroundSmall, SoundConfig.config.globalConfig.box.impactLowSound, SoundPriority.Impact(transform.position) ); break;
							case SizeClassification.Medium: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactGroundMedium, SoundConfig.config.globalConfig.box.impactLowSound, SoundPriority.Impact(transform.position) ); break;
							case SizeClassification.Large: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactGroundLarge, SoundConfig.config.globalConfig.box.impactLowSound, SoundPriority.Impact(transform.position) ); break;
							default: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactGroundLong, SoundConfig.config.globalConfig.box.impactLowSound, SoundPriority.Impact(transform.position) ); break;
						}
					else if(collision.relativeVelocity.magnitude < SoundConfig.config.globalConfig.box.mediumSpeed )
						switch( _classification ) {
							case SizeClassification.Small: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactGroundSmall, SoundConfig.config.globalConfig.box.impactMediumSound, SoundPriority.Impact(transform.position) ); break;
							case SizeClassification.Medium: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactGroundMedium, SoundConfig.config.globalConfig.box.impactMediumSound, SoundPriority.Impact(transform.position) ); break;
							case SizeClassification.Large: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactGroundLarge, SoundConfig.config.globalConfig.box.impactMediumSound, SoundPriority.Impact(transform.position) ); break;
							default: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactGroundLong, SoundConfig.config.globalConfig.box.impactMediumSound, SoundPriority.Impact(transform.position) ); break;
						}
					else
						switch( _classification ) {
							case SizeClassification.Small: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactGroundSmall, SoundConfig.config.globalConfig.box.impactHighSound, SoundPriority.Impact(transform.position) ); break;
							case SizeClassification.Medium: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactGroundMedium, SoundConfig.config.globalConfig.box.impactHighSound, SoundPriority.Impact(transform.position) ); break;
							case SizeClassification.Large: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactGroundLarge, SoundConfig.config.globalConfig.box.impactHighSound, SoundPriority.Impact(transform.position) ); break;
							default: SoundConfig.play( audioSources.GetIdle(), localSoundConfig.impactGroundLong, SoundConfig.config.globalConfig.box.impactHighSound, SoundPriority.Impact(transform.position) ); break;
						}
		}
	}
	
	/// <summary>
	/// The Attractor is attached first so charge callbacks reach this object. The sound config is
	/// loaded before the emitter switch below reads its clips.
	/// </summary>
	public override void Awake()
	{
		AttachAttractor();
		localSoundConfig = SoundConfig.config.box;
		
		// autoclassification
		if( _classification == SizeClassification.Auto )
		{
			BoxCollider collider = GetComponent<BoxCollider>();
			if( collider )
			{
				// Multiplies the collider size by the local scale; the absolute values make
				// mirrored (negative) scales classify like positive ones.
				Vector3 size = Vector3.Scale(transform.localScale, collider.size);
				size = new Vector3( Mathf.Abs( size.x ), Mathf.Abs( size.y ), Mathf.Abs( size.z ) );
				float area = size.x * size.y;
				// Only x and y count. 5x1 gives ratio 5 > 4, so Long. 1.2x1.5 gives area 1.8, so
				// Small. 2x2 gives area 4, so Medium. 3x3 gives area 9, so Large. A zero y makes
				// the ratio infinite, so Long; both zero gives NaN ratios and area 0, so Small.
				if( size.x/size.y > 4 || size.y/size.x > 4 ) _classification = SizeClassification.Long;
				else if( area < 2.25f ) _classification = SizeClassification.Small;
				else  if( area < 6.25f ) _classification = SizeClassification.Medium;
				else _classification = SizeClassification.Large;
			}
			else
				Debug.LogWarning( gameObject.name + " is missing its BoxCollider, and can not be classified automatically.", this );
		}
		
		// Registers the receive, maintain and loose charge sounds for the size class on the
		// ChargeSoundEmitter, then activates group 0.
		if( usesAudioSources )
		{
			audioSources = GetComponent<AudioSourcePool>();
			
			ChargeSoundEmitter emitter = GetComponent<ChargeSoundEmitter>();
			switch( _classification )
			{
				case SizeClassification.Small:
					emitter.AddChargeSoundTripple(
						localSoundConfig.receiveSmallCharge,
						localSoundConfig.maintainSmallCharge,
						localSoundConfig.looseSmallCharge
					); break;
				case SizeClassification.Medium:
					emitter.AddChargeSoundTripple(
						localSoundConfig.receiveMediumCharge,
						localSoundConfig.maintainMediumCharge,
						localSoundConfig.looseMediumCharge
					); break;
				case SizeClassification.Large:
					emitter.AddChargeSoundTripple(
						localSoundConfig.receiveLargeCharge,
						localSoundConfig.maintainLargeCharge,
						localSoundConfig.looseLargeCharge
					); break;
				default:
					emitter.AddChargeSoundTripple(
						localSoundConfig.receiveLongCharge,
						localSoundConfig.maintainLongCharge,
						localSoundConfig.looseLongCharge
					); break;
			}
			
			emitter.ActivateGroup(0);
		}
	}
	
	//
	// textureing
	//
	
	public Material positiveMaterial;
	public Material negativeMaterial;
	public Material neutralMaterial;
	
	/// <summary>
	/// Write-only; any charge other than Positive or Negative shows the neutral material, and
	/// nothing happens without a renderer.
	/// </summary>
	public Charge textureCharge
	{
		set
		{
			if( renderer )
			{
				if( value == Charge.Positive )
					renderer.material = positiveMaterial;
				else if( value == Charge.Negative )
					renderer.material = negativeMaterial;
				else
					renderer.material = neutralMaterial;
			}
		}
	}
	
	//
	// attractor attachment
	//
	
	public bool AttachAttractor()
	{
		// Returns true when the found Attractor differs from the stored one; if none is found, the
		// stored field is kept.
		Attractor a = GetComponent<Attractor>();
		bool change = a != attractor;
		if( a ) SetAttractor(a);
		return change;
	}
	
	/// <summary>
	/// Registering as listener is what routes OnChargeChange, OnChargeReset and OnChargeableChange
	/// to this object.
	/// </summary>
	public void SetAttractor(Attractor a)
	{
		attractor = a;
		attractor.AddListener(this);
	}
	
	//
	// waves
	//
	
	private ChargeWave waveParent {
		// Fetched lazily from ChargeWave.WaveParent on first use and cached in _waveParent.
		get {
			if( !_waveParent )
				_waveParent = ChargeWave.WaveParent( transform );
			return _waveParent;
		}
	}
	/// <summary>
	/// Static, so a wave started by any instance suppresses waves and the radio sound in every
	/// instance reached through follower chains until it ends.
	/// </summary>
	[NonSerialized]
	private static bool wavesRunning = false;
	/// <summary>
	/// Guards against re-entry: if setting a follower's charge leads back to this object, the
	/// nested call does nothing.
	/// </summary>
	private bool changingCharge = false;
	private ChargeWave _waveParent;
	
	public override void OnChargeChange( Charge old_c, Charge new_c )
	{
		if( !changingCharge )
		{
			changingCharge = true;
			
			textureCharge = new_c;
			
			// The radio sound needs followers, an existing Player, no wave already running, and
			// silentFollowers off.
			if( usesAudioSources )
				if( followers.Count != 0 )
					if( Player.player)
						if( !wavesRunning )
							if( !silentFollowers )
								SoundConfig.play( audioSources.GetIdle(), localSoundConfig.radio, SoundPriority.NearbyObject( Player.player.transform.position ) );
			
			foreach( Attractor f in followers )
			{
				if( f )
				{
					// while charging followers, deactivate wave effects, but instead apply later as wave persists
					bool soleWave = !wavesRunning;
					wavesRunning = true;
					
					f.SetCharge( new_c );
					if( soleWave )
					if( !silentFollowers )
						waveParent.Wave( new_c, f.transform.position );
					
					// Outermost call: soleWave is true, nested charge changes see wavesRunning
					// true and skip their waves, then this restores false. Nested call: soleWave
					// is false, so wavesRunning stays true.
					wavesRunning = !soleWave;
				}
				else
					Debug.LogWarning( gameObject.name + " is missing a follower", this );
			}
			
			changingCharge = false;
		}
	}
	
	/// <summary>
	/// A reset updates materials only; followers are not changed.
	/// </summary>
	public override void OnChargeReset( Charge c )
	{
		textureCharge = c;
	}
	
	/// <summary>
	/// Marks dirty so Refresh swaps between locked and unlocked materials even at an unchanged
	/// size.
	/// </summary>
	public override void OnChargeableChange( bool newChargeable )
	{
		dirty = true;
		Refresh();
	}
	
	//
	// texture match attempt
	//
	public bool TryTexture( int x, int y )
	{
		// Returns true only when materials were rebuilt; false when size and dirty are unchanged,
		// when no texture set is found, or when useSpecialMaterials is set.
		if( applied_texture_x != x || applied_texture_y != y || dirty )
		{
			dirty = false;
			
			BasicAttractorTextureSet textureSet = null;
			// Keys look like "3x1". A missing key falls back to the last applied size, and the
			// applied size is left unchanged.
			if( TextureConfig.config.database.TryGetValue(x+"x"+y, out textureSet) )
			{
				applied_texture_x = x;
				applied_texture_y = y;
			}
			else
				TextureConfig.config.database.TryGetValue(applied_texture_x+"x"+applied_texture_y, out textureSet);
			
			// useSpecialMaterials keeps the materials assigned by hand.
			if( textureSet != null && !useSpecialMaterials )
			{
				// Chargeable attractors get the normal set; non-chargeable ones, or a missing
				// attractor, get the locked variants.
				if( attractor && attractor.chargeable )
				{
					positiveMaterial = textureSet.positive;
					neutralMaterial = textureSet.neutral;
					negativeMaterial = textureSet.negative;
				}
				else
				{
					positiveMaterial = textureSet.positive_locked;
					neutralMaterial = textureSet.neutral_locked;
					negativeMaterial = textureSet.negative_locked;
				}
				if( !attractor )
				{
					attractor = GetComponent<Attractor>();
					if( !attractor )
						Debug.Log( "'" + gameObject.name + "' needs to have an Attractor script", this );
				}
				// Re-applies the current charge so the new materials appear at once.
				textureCharge = attractor.charge;
				return true;
			}
		}
		return false;
	}
	
	[ContextMenu("Refresh")]
	public bool Refresh()
	{
		// A localScale of (2.6, -1.2) rounds to 3 and -1, giving 3 and 1, so TryTexture looks up
		// "3x1".
		int scale_x = (int) Mathf.Abs( Mathf.Round(transform.localScale.x) );
		int scale_y = (int) Mathf.Abs( Mathf.Round(transform.localScale.y) );
		if( TryTexture( scale_x, scale_y ) ) { return true; }
		return false;
	}
	
	//
	// classification
	//
	
	public SizeClassification classification
	{
		get { return _classification; }
		// Setting it after Awake does not change the charge sounds already registered there.
		set { _classification = value; }
	}
}
