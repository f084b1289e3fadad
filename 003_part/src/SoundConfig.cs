/* 
 * SoundConfig describes the structure of the Soundconfig.asset.
 * It groups all the various sounds used in './Resources/Standard/SoundConfig.asset'.
 * */

using Boo.Lang;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the clips for one kind of object, and [Serializable] lets Unity store it inline inside the
/// SoundConfig asset. The three SoundGroupPolarized fields follow the name-plus-Charge pattern that
/// chrg_snd generates, but they are written out directly here.
/// </summary>
[Serializable]
public class IronlouseSounds
{
	public SoundGroupPolarized receiveCharge;
	public SoundGroupPolarized maintainCharge;
	public SoundGroupPolarized looseCharge;

	public SoundGroupOne fold;
	public SoundGroupOne unfold;
	public SoundGroupOne turn;

	/// <summary>
	/// footsteps is a SoundGroupMany, so the play overloads step through its clip array one entry
	/// per call instead of replaying a single clip.
	/// </summary>
	public SoundGroupMany footsteps;

	public SoundGroupMany impactGround;
}

[Serializable]
public class VoltWalkerSounds
{
	public SoundGroupPolarized maintainCharge;
	public SoundGroupPolarized deliverCharge;

	public SoundGroupOne fold;
	public SoundGroupOne unfold;

	public SoundGroupMany footsteps;

	public SoundGroupMany impactGround;
}

[Serializable]
public class VoltWalkerTrashSounds
{
	public SoundGroupOne roll;

	public SoundGroupMany impact;
}

/// <summary>
/// Mixes every group kind. Polarized entries pick a clip by Charge.Positive or Charge.Negative.
/// TriPolarized entries add a neutral clip. Many entries rotate through an array. One entries hold
/// a single clip.
/// </summary>
[Serializable]
public class PlayerSounds
{
	public SoundGroupPolarized punchHitCharge;
	public SoundGroupPolarized suitStartCharge;
	public SoundGroupPolarized suitMaintainCharge;
	public SoundGroupPolarized suitLooseCharge;

	public SoundGroupPolarized forcedStartCharge;
	public SoundGroupPolarized forcedMaintainCharge;
	public SoundGroupPolarized forcedLooseCharge;

	public SoundGroupPolarized staffStartCharge;
	public SoundGroupPolarized staffMaintainCharge;
	public SoundGroupPolarized staffLooseCharge;

	/// <summary>
	/// These punch groups are SoundGroupTriPolarized, so they go through the play overload that
	/// also handles Charge.Neutral; with a Polarized group a neutral charge plays nothing.
	/// </summary>
	public SoundGroupTriPolarized punchUp;
	public SoundGroupTriPolarized punchForward;
	public SoundGroupTriPolarized punchDown;

	public SoundGroupMany blink;

	public SoundGroupMany footstepsGround;
	public SoundGroupMany footstepsRainy;
	public SoundGroupMany footstepsWallStone;
	public SoundGroupMany footstepsWallIvy;
	public SoundGroupMany handsteps;

	public SoundGroupMany jumpGround;
	public SoundGroupMany jumpLedge;
	public SoundGroupMany jumpWall;
	public SoundGroupMany landGround;
	public SoundGroupMany landWall;
	public SoundGroupMany landCeiling;
	public SoundGroupMany landLedgeAir;
	public SoundGroupMany landLedgeWall;
	public SoundGroupOne	climbLedge;

	public SoundGroupOne suitOn;
	public SoundGroupOne suitOff;
	public SoundGroupOne woosh;


	public SoundGroupOne endscene_wear_crown;
	public SoundGroupOne endscene_victory_fist;
	public SoundGroupOne endscene_teleport;
	public SoundGroupOne endscene_crown_toss;


}

/// <summary>
/// Every entry is a SoundGroupMany. Each one cycles its clips, and a request is skipped while the
/// target AudioSource is still playing.
/// </summary>
[Serializable]
public class PredatorSounds
{
	public SoundGroupMany footsteps;
	public SoundGroupMany footstepsRainy;
	public SoundGroupMany idle;
	public SoundGroupMany jump;
	public SoundGroupMany landGround;
	public SoundGroupMany landWall;
	public SoundGroupMany landLedge;

	public SoundGroupMany charge;
	public SoundGroupMany attack;

	public SoundGroupMany chaseGiveUp;
	public SoundGroupMany chaseGiveUp2;
	public SoundGroupMany chaseGiveUp3;

	public SoundGroupMany climbLedge;

	public SoundGroupMany faint;
	public SoundGroupMany death;
	public SoundGroupMany startRun;
}

/// <summary>
/// Adds no fields, so it has exactly the field set of PredatorSounds as a distinct type, as do
/// GrueSounds and OlegSounds. SoundConfig stores it in its soldier field.
/// </summary>
[Serializable]
public class SoldierSounds : PredatorSounds
{
}

[Serializable]
public class SoldierOutlineSounds
{
	public SoundGroupOne running_first;
	public SoundGroupOne running_second;
	public SoundGroupOne running_third;
}

[Serializable]
public class GrueSounds : PredatorSounds
{
}

[Serializable]
public class OlegSounds : PredatorSounds
{
}

[Serializable]
public class CogSounds
{
	public SoundGroupMany small;
	public SoundGroupMany medium;
	public SoundGroupMany large;
}

[Serializable]
public class MagnetFlySounds
{
	public SoundGroupMany buzzing;
}

[Serializable]
public class FlowerSounds
{
	public SoundGroupPolarized idleCharge;
	public SoundGroupPolarized deliverCharge;
}

[Serializable]
public class MenuSounds
{
	public SoundGroupOne hoverOn;
	public SoundGroupOne hoverOff;
	public SoundGroupOne clicked;
	public SoundGroupOne back;
	public SoundGroupOne flippedIn;
	public SoundGroupOne flippedOut;
}

[Serializable]
public class MapSounds
{
	public SoundGroupOne left;
	public SoundGroupOne right;
	public SoundGroupOne up;
	public SoundGroupOne down;

	public SoundGroupOne leftTooFar;
	public SoundGroupOne rightTooFar;
	public SoundGroupOne upTooFar;
	public SoundGroupOne downTooFar;
}

[Serializable]
public class BoxSounds
{
	public SoundGroupPolarized receiveSmallCharge;
	public SoundGroupPolarized receiveMediumCharge;
	public SoundGroupPolarized receiveLargeCharge;
	public SoundGroupPolarized receiveLongCharge;

	public SoundGroupPolarized maintainSmallCharge;
	public SoundGroupPolarized maintainMediumCharge;
	public SoundGroupPolarized maintainLargeCharge;
	public SoundGroupPolarized maintainLongCharge;

	public SoundGroupPolarized looseSmallCharge;
	public SoundGroupPolarized looseMediumCharge;
	public SoundGroupPolarized looseLargeCharge;
	public SoundGroupPolarized looseLongCharge;

	public SoundGroupMany radio;

	public SoundGroupMany impactPlayerSmall;
	public SoundGroupMany impactPlayerMedium;
	public SoundGroupMany impactPlayerLarge;
	public SoundGroupMany impactPlayerLong;

	public SoundGroupMany impactGroundSmall;
	public SoundGroupMany impactGroundMedium;
	public SoundGroupMany impactGroundLarge;
	public SoundGroupMany impactGroundLong;
}

[Serializable]
public class FlowerBoxPlatformSounds
{
	public SoundGroupMany break_loose;
	public SoundGroupMany impact;
}


/// <summary>
/// A catch-all of single-clip groups. SoundConfig exposes it through the field named other.
/// </summary>
[Serializable]
public class ObjectSounds
{	
	public SoundGroupOne Fiolin_1;
	public SoundGroupOne Fiolin_2;
	public SoundGroupOne Fiolin_3;

	public SoundGroupOne death;

	public SoundGroupOne fieldSmall;
	public SoundGroupOne fieldLarge;

	public SoundGroupOne teleportation;
	
	public SoundGroupOne trapLaserZap;

	public SoundGroupOne electricArc;

	public SoundGroupOne electricArcMachine;

	public SoundGroupOne lava;
	public SoundGroupOne fireKill;

	public SoundGroupOne StatueLight;
	public SoundGroupOne CourtyardGate;

	public SoundGroupOne compactor;
	public SoundGroupOne wheel;

	public SoundGroupOne machineClang;

	public SoundGroupOne electricZap;

	public SoundGroupOne catPurr;

	public SoundGroupOne orbPickup;

	public SoundGroupOne activateButton;

	public SoundGroupOne floorBreak;
	public SoundGroupOne breakableWall;

	public SoundGroupOne raven01;
	public SoundGroupOne raven02;
	public SoundGroupOne raven03;
	public SoundGroupOne raven04;

	public SoundGroupOne olegBreak;
	public SoundGroupOne olegHelp;

	public SoundGroupOne olegBackgroundMachine;

	public SoundGroupOne gold;

}

[Serializable]
public class DoorSounds
{
	public SoundGroupOne open;
}

[Serializable]
public class TowerDoorSounds
{
	public SoundGroupMany engineStart;
	public SoundGroupMany engineRun;
	public SoundGroupMany engineStop;

	public SoundGroupMany liftStart;
	public SoundGroupMany liftEnd;

	public SoundGroupMany dropStart;
	public SoundGroupMany dropEnd;
}

[Serializable]
public class TowerBarrierSounds
{
	public SoundGroupOne open;
}

[Serializable]
public class NatureSounds
{
	public SoundGroupOne thunder;
	public SoundGroupOne lightning;

	public SoundGroupOne thunderPitchVary;
}


[Serializable]
public class TheaterSounds
{
	public SoundGroupOne library;
	public SoundGroupOne theaterTwo;
	public SoundGroupOne TheaterThree;
}

[Serializable]
public class RobotSounds
{
	public SoundGroupMany footsteps;
	public SoundGroupMany init;
	public SoundGroupMany stop;
}

/// <summary>
/// Fernus entries are fade-able groups, so their fadeInTime and fadeOutTime reach fade_in and
/// fade_out. mouthExplode is the only SoundGroupManyFadeAble and also rotates through its clips.
/// </summary>
[Serializable]
public class FernusSounds
{	
 
 	public SoundGroupManyFadeAble mouthExplode;

	public SoundGroupOneFadeAble fire;
	public SoundGroupOneFadeAble beam;
	public SoundGroupOneFadeAble quake;
 
	public SoundGroupOneFadeAble closefurnance;
	public SoundGroupOneFadeAble openfurnance;

	public SoundGroupOneFadeAble closeleftdoor;
	public SoundGroupOneFadeAble openleftdoor;

	public SoundGroupOneFadeAble closerightdoor;
	public SoundGroupOneFadeAble openrightdoor;
 
	public SoundGroupOneFadeAble roar;
 
	public SoundGroupOneFadeAble sleep;
	public SoundGroupOneFadeAble chew;
	public SoundGroupOneFadeAble end;
	
	public SoundGroupOneFadeAble headbang;

	public SoundGroupOneFadeAble ovenFlame;
	public SoundGroupOneFadeAble hot;
	public SoundGroupOneFadeAble movement;
	

}

[Serializable]
public class KingSounds
{
	public SoundGroupOneFadeAble crownBeamBlast;
	public SoundGroupOneFadeAble crownBeamSwipe;
	
	public SoundGroupOneFadeAble kingDeath;
	
	public SoundGroupOneFadeAble kingFireCharge;
	public SoundGroupOneFadeAble kingFireMainBurst;

	public SoundGroupOneFadeAble kingEnergyAttackSpawn;
	public SoundGroupOneFadeAble kingEnergyAttackLoop;
	public SoundGroupOneFadeAble kingEnergyAttackDisperse;

	public SoundGroupOneFadeAble kingTeleportIn;
	public SoundGroupOneFadeAble kingTeleportOut;

	public SoundGroupOneFadeAble swordHitGround;

	public SoundGroupOneFadeAble runAttackLongEffect;
	
	public SoundGroupOneFadeAble blockStaffFullSound;
	public SoundGroupOneFadeAble spawnBubble;
	public SoundGroupOneFadeAble doorClose;
	public SoundGroupOneFadeAble dying;

	public SoundGroupMany kingShout;
	public SoundGroupMany hitByStaffShout;
	public SoundGroupMany hitByStaffEffect;
}


[Serializable]
public class NikolaiSounds
{	
 
	public SoundGroupMany hurt;
 
	public SoundGroupOneFadeAble hitByBall;
	public SoundGroupOneFadeAble hitByBallElectrical;

	public SoundGroupMany blueBallFire;
	public SoundGroupMany redBallFire;

	/// <summary>
	/// killfieldOff is fade-able and records its fade-out time when played through the
	/// SoundGroupOneFadeAble overload. killfieldOn is a plain SoundGroupMany and records none.
	/// </summary>
	public SoundGroupOneFadeAble killfieldOff;
	public SoundGroupMany killfieldOn;
 
	public SoundGroupOneFadeAble die;
 
	public SoundGroupOneFadeAble lightOn;
	public SoundGroupOneFadeAble pullLever;
	public SoundGroupOne closeShields;
	public SoundGroupOne openShields;

}


[Serializable]
public class FaradeusSounds
{
	public SoundGroupMany wingBeat;
	public SoundGroupOneFadeAble beamSound;
	public SoundGroupOneFadeAble lightningSound;
	public SoundGroupOneFadeAble hitGroundSound;
	public SoundGroupOneFadeAble eggLaySound;
	public SoundGroupOneFadeAble flyDownSound;
	public SoundGroupOneFadeAble heartHitSound;
	public SoundGroupOneFadeAble heartChargeSound;
	public SoundGroupOneFadeAble peckCageSound;
	public SoundGroupOneFadeAble clawSound;

	public SoundGroupOneFadeAble painAfterLightningSound;

	public SoundGroupOneFadeAble startScreamSound;
	public SoundGroupOneFadeAble startClankSound;
	public SoundGroupOneFadeAble beamTravelSound;

	public SoundGroupOneFadeAble barriersOpen;
	public SoundGroupOneFadeAble finalHitGround;
}


[Serializable]
public class OrbSounds
{
	public SoundGroupOneFadeAble WakeUp;
	public SoundGroupOneFadeAble beam;

	public SoundGroupOneFadeAble electricalExplosion;

	public SoundGroupOneFadeAble floorKillfieldCharge;
	public SoundGroupOneFadeAble floorKillfieldOff;

	public SoundGroupOneFadeAble frameRotateLoop;
	public SoundGroupOneFadeAble frameRotateStop;

	public SoundGroupOneFadeAble armsMove;

	public SoundGroupOneFadeAble superBeam;
	public SoundGroupOneFadeAble superBeamChargeUp;

	public SoundGroupOneFadeAble eyelidsOpen;
	public SoundGroupOneFadeAble eyelidsClose;

	public SoundGroupOneFadeAble irisRotate;

	public SoundGroupOneFadeAble breakFloor;
	public SoundGroupOneFadeAble finalSmashIntoTower;

	public SoundGroupOneFadeAble spinningAttack;
	public SoundGroupOneFadeAble spinningPiecesFallOff;

	public SoundGroupOneFadeAble damagePssh;

	public SoundGroupOneFadeAble smokeBottomOlegSceneWoosh;

	public SoundGroupMany eyeTwitch;
	public SoundGroupMany gettingDamaged;
	public SoundGroupMany eyeShieldExplode;
	public SoundGroupMany magnetTurnOn;
	public SoundGroupMany orbFalllingCrash;
	public SoundGroupMany eyeShieldRumble;
}

[Serializable]
public class IngotSounds
{

	public SoundGroupMany impactGround;
}

[Serializable]
public class DrillSounds
{
	public SoundGroupMany belt;
	public SoundGroupMany engine;
}

[Serializable]
public class MachineSounds
{
	public SoundGroupMany tick;

	public SoundGroupOne raisePlateau;

	public SoundGroupOne start;
	/// <summary>
	/// The leading underscore is needed because return is a C# keyword and cannot be a bare field
	/// name.
	/// </summary>
	public SoundGroupOne _return;
	public SoundGroupOne end;

	public SoundGroupOne turnForward;
	public SoundGroupOne turnBackward;
}

[Serializable]
public class OrbDoorSounds
{
	public SoundGroupMany tick;
	public SoundGroupMany fail_tick;

	public SoundGroupOne door_open;

	public SoundGroupOne count_start;
	public SoundGroupOne fail_start;
	public SoundGroupOne fail_end;
	
}

[Serializable]
public class DebugSounds
{
	public SoundGroupOne test;

}

/// <summary>
/// Nests one group class per boss so that the asset keeps all five under the single bosses field of
/// SoundConfig.
/// </summary>
[Serializable]
public class Bosses
{
	public FernusSounds fernus;
	public FaradeusSounds faradeus;
	public NikolaiSounds nikolai;
	public OrbSounds orb;
	public KingSounds king;
}

/// <summary>
/// Numeric settings rather than clips. The three speed values and the three impact values are each
/// set in ascending order by the constructor.
/// </summary>
[Serializable]
public class GlobalBoxSoundConfig
{
	public float noSpeed;
	public float lowSpeed;
	public float mediumSpeed;

	public float impactLowSound;
	public float impactMediumSound;
	public float impactHighSound;

	/// <summary>
	/// Sets defaults of 0.2, 0.5 and 1 for the speeds and 0.5, 1 and 2 for the impacts. Unity
	/// deserialization overwrites these with values stored in the asset, so they only show in fresh
	/// instances or for fields absent from the stored data.
	/// </summary>
	public GlobalBoxSoundConfig()
	{
		noSpeed = 0.2f;
		lowSpeed = 0.5f;
		mediumSpeed = 1;

		impactLowSound = 0.5f;
		impactMediumSound = 1f;
		impactHighSound = 2f;
	}
}

[Serializable]
public class GlobalSoundConfig
{
	public GlobalBoxSoundConfig box;
}

[Serializable]
public class SoundConfig : ScriptableObject
{
	[NonSerialized]
	static private SoundConfig soundConfig;
	/// <summary>
	/// Loads the asset lazily from a Resources folder at Standard/SoundConfig. Unity's overloaded
	/// bool test treats a destroyed instance like null, so it also triggers a reload. If no such
	/// asset exists, Resources.Load returns null and every access retries the load.
	/// </summary>
	public static SoundConfig config {
		get {
			if (!soundConfig)
				soundConfig = (SoundConfig)Resources.Load ("Standard/SoundConfig", typeof(SoundConfig));
			return soundConfig;
		}
	}

	/// <summary>
	/// Keyed by AudioSource and never pruned, so entries remain for sources that
	/// are destroyed.
	/// </summary>
	[NonSerialized]
	static private Dictionary<AudioSource, float> fadeOutDurations = new Dictionary<AudioSource, float> ();

	/// <summary>
	/// Public but hidden from the inspector, so it is still serialized. No method in this class
	/// reads it.
	/// </summary>
	[HideInInspector]public bool initiated = false;
	public GlobalSoundConfig globalConfig;

	public IronlouseSounds ironlouse;
	public VoltWalkerSounds voltWalker;
	public VoltWalkerTrashSounds voltWalkerTrash;
	public FaradeusEggSounds egg;
	public PlayerSounds player;
	public SoldierSounds soldier;
	public SoldierOutlineSounds soldierOutline;
	public GrueSounds grue;
	public CogSounds cog;
	public MagnetFlySounds magnetfly;
	public FlowerSounds flower;
	public BoxSounds box;
	public Bosses bosses;
	public FlowerBoxPlatformSounds flowerBoxPlatform;
	public ObjectSounds other;
	public DoorSounds door;
	public TowerDoorSounds towerDoor;
	public TowerBarrierSounds towerBarrier;
	public NatureSounds nature;
	public TheaterSounds theatre;
	public RobotSounds robot;
	public MenuSounds menu;
	public MapSounds mapGallery;
	public OlegSounds oleg;
	public IngotSounds ingot;
	public DrillSounds drill;
	public MachineSounds machine;
	public OrbDoorSounds orbDoor;
	public DebugSounds test;

	/// <summary>
	/// Random.value lies in [0,1], so the factor 2*(value-0.5) lies in [-1,1] and the result lies
	/// in [pitch-pitchRange, pitch+pitchRange]. For example, pitch 1, range 0.1 and value 0.75 give
	/// 1 + 0.1*2*0.25 = 1.05. The second overload exists because SoundGroupFadeAble is a separate
	/// type with its own config.
	/// </summary>
	static public float pitchRandom (SoundGroup group)
	{
		return group.config.pitch + group.config.pitchRange * 2 * (UnityEngine.Random.value - 0.5f);
	}

	static public float pitchRandom (SoundGroupFadeAble group)
	{
		return group.config.pitch + group.config.pitchRange * 2 * (UnityEngine.Random.value - 0.5f);
	}

	/// <summary>
	/// Same spread as pitchRandom, applied to volume. For example, volume -6, range 2 and value 0
	/// give -6 + 2*2*(-0.5) = -8. The result is later passed through SoundTool.DecibelToLinear in
	/// the core play.
	/// </summary>
	static public float volumeRandom (SoundGroup group)
	{
		return group.config.volume + group.config.volumeRange * 2 * (UnityEngine.Random.value - 0.5f);
	}

	static public float volumeRandom (SoundGroupFadeAble group)
	{
		return group.config.volume + group.config.volumeRange * 2 * (UnityEngine.Random.value - 0.5f);
	}

	/// <summary>
	/// Every other play and fade path ends here. The AudioSource gets the reciprocal of the given
	/// pitch, so a group pitch of 2 sets source.pitch to 0.5. Volume, pitch and priority are
	/// applied before the clip check, so they update even when the current clip keeps playing.
	/// </summary>
	static public void play (AudioSource source, AudioClip sound, float volume, float pitch, float delay, int priority)
	{
		source.pitch = 1 / pitch;
		source.volume = SoundTool.DecibelToLinear (volume);
		source.priority = priority;
		
		// When the same clip is already playing, it is not restarted; only loop is set to true.
		// Otherwise the clip is replaced. PlayDelayed runs only when a clip is set and the source
		// is enabled, so a disabled source keeps the new clip but stays silent.
		if (sound == source.clip && source.isPlaying)
			source.loop = true;
		else {
			source.clip = sound;
			if (source.clip && source.enabled)
				source.PlayDelayed (delay);
		}
	}

	/// <summary>
	/// Returns when the group or its clip is missing. This overload records no fade-out time, so a
	/// later fade_out on this source uses whatever an earlier call stored, or 0.
	/// </summary>
	static public void play (AudioSource source, SoundGroupOne sound, int priority)
	{
		if (sound == null || !sound.sound)
			return;

		play (source, sound.sound, volumeRandom (sound), pitchRandom (sound), sound.config.delay, priority);
	}

	/// <summary>
	/// Stores fadeOutTime keyed by the source before playing and overwrites any earlier entry, so
	/// fade_out later uses this group's timing.
	/// </summary>
	static public void play (AudioSource source, SoundGroupOneFadeAble sound, int priority = SoundPriority.Default)
	{
		if (sound == null || !sound.sound)
			return;
		
		fadeOutDurations [source] = sound.config.fadeOutTime;
		play (source, sound.sound, volumeRandom (sound), pitchRandom (sound), sound.config.delay, priority);
	}

	/// <summary>
	/// Adds a new SoundFader component to go on every call. The pitch is drawn once so that the
	/// fader and the started clip share it. If the source is already playing, the fader takes over
	/// the running sound with no restart, and the stored fade-out time stays unchanged.
	/// </summary>
	static public void fade_in (GameObject go, AudioSource source, SoundGroupOneFadeAble sound, int priority)
	{
		if (sound == null || !sound.sound)
			return;
		
		var pitch = pitchRandom (sound);
		
		SoundFader fader = go.AddComponent<SoundFader> ();
		fader.Init (source, sound.config.fadeInTime, volumeRandom (sound), pitch);
		
		if (source.isPlaying)
			fader.Fade ();
		else {
			fadeOutDurations [source] = sound.config.fadeOutTime;
			// Starts the clip with a volume argument of 0 and the shared pitch, then lets the
			// fader move it using the fade-in time and the randomized volume.
			play (source, sound.sound, 0, pitch, sound.config.delay, priority);
			fader.Fade ();
		}
	}

	/// <summary>
	/// The empty-array guard also keeps the modulo below from dividing by zero.
	/// </summary>
	static public void fade_in (GameObject go, AudioSource source, SoundGroupManyFadeAble sound, int priority)
	{
		if (sound == null || sound.sound == null || sound.sound.Length == 0)
			return;
		
		var pitch = pitchRandom (sound);
		
		SoundFader fader = go.AddComponent<SoundFader> ();
		fader.Init (source, sound.config.fadeInTime, volumeRandom (sound), pitch);
		
		if (source.isPlaying)
			fader.Fade ();
		else {
			fadeOutDurations [source] = sound.config.fadeOutTime;
			// Advances the rotation only when a new clip is started. With 3 clips, current 2
			// becomes 0.
			sound.current = (sound.current + 1) % sound.sound.Length;
			play (source, sound.sound [sound.current], 0, pitch, sound.config.delay, priority);
			fader.Fade ();
		}
	}

	/// <summary>
	/// Does nothing unless the source is playing. TryGetValue leaves fadeDuration at 0 when no
	/// fade-able play or fade_in ever registered this source. The fader receives volume 0 and
	/// source.pitch, which already holds the reciprocal value set by play.
	/// </summary>
	static public void fade_out (GameObject go, AudioSource source)
	{
		if (!source.isPlaying)
			return;

		float fadeDuration = 0;
		fadeOutDurations.TryGetValue (source, out fadeDuration);

		SoundFader fader = go.AddComponent<SoundFader> ();
		fader.Init (source, fadeDuration, 0, source.pitch);
		fader.Fade ();
	}

	/// <summary>
	/// Uses a volume scale of 1, so the randomized group volume passes through unchanged.
	/// </summary>
	static public void play (AudioSource source, SoundGroupMany sound, int priority = SoundPriority.Default)
	{
		play (source, sound, 1.0f, priority);
	}

	static public void play (AudioSource source, SoundGroupMany sound, float volumeScale, int priority)
	{
		// A busy source drops the request instead of queuing it, and the rotation index stays
		// unchanged.
		if (source.isPlaying || sound == null || sound.sound == null || sound.sound.Length == 0)
			return;
		
		sound.current = (sound.current + 1) % sound.sound.Length;
		// volumeScale multiplies the randomized volume before the decibel conversion. For example,
		// scale 0.5 and volume -10 give -5.
		play (source, sound.sound [sound.current], volumeScale * volumeRandom (sound), pitchRandom (sound), sound.config.delay, priority);
	}

	static public void play (AudioSource source, SoundGroupManyFadeAble sound, int priority)
	{
		play (source, sound, 1.0f, priority);
	}

	/// <summary>
	/// Rotates like the SoundGroupMany version but does not store fadeOutTime, unlike fade_in for
	/// the same group type.
	/// </summary>
	static public void play (AudioSource source, SoundGroupManyFadeAble sound, float volumeScale, int priority)
	{
		if (source.isPlaying || sound == null || sound.sound == null || sound.sound.Length == 0)
			return;

		sound.current = (sound.current + 1) % sound.sound.Length;
		play (source, sound.sound [sound.current], volumeScale * volumeRandom (sound), pitchRandom (sound), sound.config.delay, priority);
	}

	/// <summary>
	/// Skips randomization and always uses delay 0. Volume becomes volumeScale*config.volume and
	/// pitch becomes pitch*config.pitch, which the core play then inverts: pitch 1.5 with config
	/// pitch 1 sets source.pitch to about 0.667. Charge.Neutral, or a missing clip for the
	/// requested charge, plays nothing.
	/// </summary>
	static public void play (AudioSource source, SoundGroupPolarized sound, Charge charge, float volumeScale, float pitch, int priority)
	{
		if (sound == null)
			return;

		if (sound.positive && charge == Charge.Positive)
			play (source, sound.positive, volumeScale * sound.config.volume, pitch * sound.config.pitch, 0, priority);
		else if (sound.negative && charge == Charge.Negative)
			play (source, sound.negative, volumeScale * sound.config.volume, pitch * sound.config.pitch, 0, priority);
	}

	/// <summary>
	/// Applies the same formulas as the explicit polarized play directly to the source without
	/// touching its clip, so a sound that is already playing can be retuned in place. It reads
	/// sound.config directly, so sound must not be null.
	/// </summary>
	static public void set_pitch_and_volume (AudioSource source, SoundGroupPolarized sound, float volumeScale, float pitch, int priority)
	{
		source.priority = priority;
		source.pitch = 1 / (pitch * sound.config.pitch);
		source.volume = SoundTool.DecibelToLinear (volumeScale * sound.config.volume);
	}
	

	/// <summary>
	/// The randomized polarized variant: volume and pitch come from volumeRandom and pitchRandom,
	/// and the delay comes from the group config.
	/// </summary>
	static public void play (AudioSource source, SoundGroupPolarized sound, Charge charge, int priority)
	{
		if (sound == null)
			return;
		
		if (sound.positive && charge == Charge.Positive)
			play (source, sound.positive, volumeRandom (sound), pitchRandom (sound), sound.config.delay, priority);
		else if (sound.negative && charge == Charge.Negative)
			play (source, sound.negative, volumeRandom (sound), pitchRandom (sound), sound.config.delay, priority);
	}

	/// <summary>
	/// Adds a neutral branch to the polarized logic. The branches test mutually exclusive charges,
	/// so at most one clip plays, and a charge whose clip is unset plays nothing.
	/// </summary>
	static public void play (AudioSource source, SoundGroupTriPolarized sound, Charge charge, int priority)
	{
		if (sound == null)
			return;
		
		if (sound.positive && charge == Charge.Positive)
			play (source, sound.positive, volumeRandom (sound), pitchRandom (sound), sound.config.delay, priority);
		else if (sound.negative && charge == Charge.Negative)
			play (source, sound.negative, volumeRandom (sound), pitchRandom (sound), sound.config.delay, priority);
		else if (sound.neutral && charge == Charge.Neutral)
			play (source, sound.neutral, volumeRandom (sound), pitchRandom (sound), sound.config.delay, priority);
	}
	
}
