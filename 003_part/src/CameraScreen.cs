/*
 * Draws a 21-unit-wide strip of three quads. The middle square shows the central 1/zoomLevel slice
 * of the texture, and the side quads repeat the colours at that slice's edges. UpdateUVs
 * recomputes the UVs every frame, so a change to zoomLevel shows on the next Update. Play plays
 * the death sound at player priority and starts the object's animation. Stop fades every child
 * renderer out and then destroys the object.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class CameraScreen : MonoBehaviour {
    public float zoomLevel = 90;

    /// <summary>
    /// The left quad spans x from -10.5 to -0.5, the middle one -0.5 to 0.5 and the right one 0.5
    /// to 10.5, all 1 unit tall; the shared vertices 1, 3, 4 and 6 join them.
    /// </summary>
    Vector3[] localVerts = new Vector3[]{
            new Vector3(-10.5f, 0.5f), new Vector3(-0.5f, 0.5f), new Vector3(-10.5f, -0.5f), new Vector3(-0.5f, -0.5f), 
            new Vector3(0.5f, 0.5f), new Vector3(10.5f, 0.5f), new Vector3(0.5f, -0.5f), new Vector3(10.5f, -0.5f)};

    int[] localTris = new int[]{ 0, 1, 2, 2, 1, 3, 1, 4, 3, 3, 4, 6, 4, 5, 6, 6, 5, 7 };

    /// <summary>
    /// These starting values are overwritten by UpdateUVs in Awake.
    /// </summary>
    Vector2[] localUVs = new Vector2[] {
            new Vector2(0, 1), new Vector2(-1, 2), new Vector2(0, 0), new Vector2(-1, -1), 
            new Vector2(2, 2), new Vector2(1, 1), new Vector2(2, -1), new Vector2(1, 0)};        

    ObjectSounds localSoundConfig;
    AudioSource localAudio;

    Mesh localMesh;

    public void Awake() {
        localMesh = GetComponent<MeshFilter>().mesh;

        localMesh.vertices = localVerts;
        localMesh.triangles = localTris;

        UpdateUVs();

        localMesh.RecalculateNormals();
        localMesh.RecalculateBounds();

        var sources = GetComponents<AudioSource>();

        localAudio = sources[0];
        localSoundConfig = SoundConfig.config.other;
    }

    public void Play() {
        SoundConfig.play(localAudio, localSoundConfig.death, SoundPriority.PlayerPriority);
        StartCoroutine(ZoomOut());
    }

    public void Stop() {
        StartCoroutine(FadeIn());
    }

    public void UpdateUVs() {
        // Example: zoomLevel 90 gives min ≈ 0.4944 and max ≈ 0.5056, the central 1/90 of the
        // texture; zoomLevel 1 shows all of it.
        var min = 0.5f - 0.5f / zoomLevel;
        var max = 0.5f + 0.5f / zoomLevel;
        localUVs[0].x = min;
        localUVs[0].y = max;
        localUVs[1].x = min;
        localUVs[1].y = max;
        localUVs[2].x = min;
        localUVs[2].y = min;
        localUVs[3].x = min;
        localUVs[3].y = min;
        localUVs[4].x = max;
        localUVs[4].y = max;
        localUVs[5].x = max;
        localUVs[5].y = max;
        localUVs[6].x = max;
        localUVs[6].y = min;
        localUVs[7].x = max;
        localUVs[7].y = min;

        localMesh.uv = localUVs;
    }

    public void Update() {
        UpdateUVs();
    }

    public IEnumerator ZoomOut() {
        animation.Play();
        yield return null;
    }

    /// <summary>
    /// Lowers alpha. After 0.5 s it multiplies the first renderer's alpha by 0.794 every
    /// fixedDeltaTime and applies the result to all renderers. Starting from 1, it takes 23 steps
    /// to drop below 0.005, then alpha snaps to 0 and the object is destroyed. Reading
    /// renderer.material gives each renderer its own material copy.
    /// </summary>
    public IEnumerator FadeIn() {

        var renderers = GetComponentsInChildren<Renderer>();
        var currentAlpha = renderers[0].material.color.a;
        yield return new WaitForSeconds(0.5f);

        while (currentAlpha > 0.005f) {
            currentAlpha *= 0.794f;
            foreach (var renderer in renderers)
                renderer.material.color = new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, currentAlpha);
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }

        foreach (var renderer in renderers)
            renderer.material.color = new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, 0);

        UnityEngine.Object.Destroy(gameObject);
    }
}
