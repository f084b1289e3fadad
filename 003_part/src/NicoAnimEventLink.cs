/*
 * Forwards parameterless public calls to the scene objects: playback of named clips on assigned
 * Animation and exSpriteAnimation components, and red or blue shots through nico. Every method
 * plays exactly one clip name, or fires one shot.
 */
using UnityEngine;

[System.Serializable]
public class NicoAnimEventLink : MonoBehaviour {
	
	public Nikolas nico;
    public Animation locker;

    public Animation gun;

    public exSpriteAnimation[] switches;

    public Animation[] curcuitlamps;

    public Animation gunpickupfloor;
    public Animation gundropfloor;

    public exSpriteAnimation powerchord;

    public void FireShotRed() {
        // true selects a red shot and false a blue one.
        nico.NewShot(true);
    }

    public void FireShotBlue() {
        nico.NewShot(false);
    }

    public void OpenLocker () {
        locker.Play("locker open");
    }

    public void GunPickup() {
        gun.Play("gunpickup");
    }

    public void Switch() {
        // Every switch plays the same clip; an empty array does nothing.
        foreach(exSpriteAnimation a in switches) {
            a.Play("flipswitch");
        }
    }

    public void CurcuitLamp() {
        // All lamps play "lightson" together.
        foreach(Animation a in curcuitlamps) {
            a.Play("lightson");
        }
    }

    public void GunPickUpFloor () {
        gunpickupfloor.Play("gunpickupfloor");
    }


    public void GunDropFloor () {
        gundropfloor.Play("gundropfloor");
    }


	/// Power chord stuff
    public void PowerChordPickup () {
        // All the power chord methods below drive the same single powerchord component, each with
        // its own clip name.
        powerchord.Play("Pickup");
    }

    public void FireBlueA () {
        powerchord.Play("fireABlue");
    }

    public void FireBlueB () {
        powerchord.Play("fireBBlue");
    }


    public void FireBlueC () {
        powerchord.Play("fireCBlue");
    }

    public void FireRedA () {
        powerchord.Play("fireARed");
    }

    public void FireRedB () {
        powerchord.Play("fireBRed");
    }

    public void FireRedC () {
        powerchord.Play("fireCRed");
    }

    public void GunDrop () {
        powerchord.Play("Drop");
    }

    public void GunGrab () {
        powerchord.Play("Grab");
    }

    public void GunIdle () {
        powerchord.Play("Idle");
    }

}
