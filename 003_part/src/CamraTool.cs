/*
 * Static helper that caches Camera.main on first use; Shake stops and replays the camera's Quake
 * animation so it restarts from the beginning.
 */
using System;
using UnityEngine;

public static class CamraTool {
    [NonSerialized]
    static Camera _camera;

    public static Camera camera {
        get {
            if (!_camera) _camera = Camera.main;
            return _camera;
        }
    }

    public static void Shake() {
        camera.animation.Stop("Quake");
        camera.animation.Play("Quake");
    }
}
