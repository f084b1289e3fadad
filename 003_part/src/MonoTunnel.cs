/*
 * Teleports a player entering this trigger to the exit transform and can flip the player's facing
 * and redirect their velocity. Awake caches the first AudioSource and the teleport sound settings
 * when playSound is on. OnTriggerEnter plays the sound, asks the camera controller to warp and
 * moves the rigidbody to exit. It then flips localScale.x according to flipMode and adds a force
 * that rotates and scales the current velocity.
 */
using System;

using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[Serializable]
public class MonoTunnel : MonoBehaviour {

    /// <summary>
    /// TurnLeft flips only an unmirrored player, TurnRight only a mirrored one, Turn always flips
    /// and None never does.
    /// </summary>
    [Serializable]
    public enum MonoTunnelFlipMode
    {
        TurnLeft,
        TurnRight,
        Turn,
        None
    }

    public bool teleportPlayer = true;
    public Transform exit;
    public MonoTunnelFlipMode flipMode = MonoTunnelFlipMode.None;
    public float scaleSpeed = 1;
    public bool playSound;
    public bool warpCamera;

    private ObjectSounds localSoundConfig;
    private AudioSource localAudio;

    public void Awake()
    {
        if ( playSound )
        {
            var components = GetComponents(typeof(AudioSource));
            if ( components != null && components.Length > 0 )
            {
                localAudio = (AudioSource)components[0];
                localSoundConfig = SoundConfig.config.other;
            }
        }
    }

    public void Update()
    {
    }

    public void OnTriggerEnter(Collider other)
    {
        if ( other.GetComponent<Player>() )
        {
            if ( playSound && GetComponent(typeof(AudioSource)) ) SoundConfig.play(localAudio, localSoundConfig.teleportation, SoundPriority.PlayerPriority);
            else if ( playSound ) Debug.Log("The teleporter needs an attached sound source", this);

            if ( warpCamera && CameraController.controller ) CameraController.controller.WarpAfterNextCameraRailChange();

            other.attachedRigidbody.MovePosition(exit.position);
            // A negative x scale counts as mirrored.
            var pIsOnLeftSideOfCamera = other.transform.localScale.x < 0;
            if ( ( flipMode == MonoTunnelFlipMode.Turn || ( ( flipMode == MonoTunnelFlipMode.TurnLeft && !pIsOnLeftSideOfCamera ) || ( flipMode == MonoTunnelFlipMode.TurnRight && pIsOnLeftSideOfCamera ) ) ) )
            {
                var newVal = other.transform.localScale.x * -1;
                var loc = other.transform.localScale;
                loc.x = newVal;
                other.transform.localScale = loc;
            }

            var rigidBody = other.GetComponent<Rigidbody>();

            if ( rigidBody )
            {
                // Rotation that carries directions from this tunnel's frame into the exit's frame.
                var rotDiff = Quaternion.Inverse(transform.rotation) * exit.transform.rotation;
                var targetVel = rigidBody.velocity * scaleSpeed;
                var appliedDiff = rotDiff * targetVel - rigidBody.velocity;
                // Force equal to mass times the velocity change divided by one physics step.
                // Example: mass 1, velocity (2,0,0) and an exit turned 90 degrees about z give a
                // change of (-2,2,0). With a step of 0.02 the force is (-100,100,0).
                var targetForce = rigidBody.mass * appliedDiff / Time.fixedDeltaTime;
                rigidBody.AddForce(targetForce);
            }
        }
    }
}
