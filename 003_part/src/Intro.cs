/*
 * Plays an intro movie with its audio once per run, then opens a menu built from a prefab. Start
 * spawns the menu and stops it opening on its own. Update waits a few frames, starts the playback
 * coroutine, and lets any key skip ahead. Both paths end in EndMovie, which opens the menu and
 * destroys the intro.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Intro : MonoBehaviour
{
    [System.NonSerialized]
    public static bool used;
    public MovieTexture movieTexture;
    public AudioSource audioSource;
    public GameObject menuPrefab;
    private TeslaGUIManager manager;
    /// <summary>
    /// Frame countdown: Update decrements it from 5 to 0 over five frames and starts the movie on
    /// the sixth.
    /// </summary>
    private int skipUpdate = 5;
    private bool started;
    private GameObject menu;
    private bool destroyed;

    public IEnumerator Start()
    {
        this.menu = (GameObject) UnityEngine.Object.Instantiate(this.menuPrefab, this.transform.position, this.transform.rotation);
        if (used)
        {
            UnityEngine.Object.Destroy(this.gameObject);
            return null;
        }
        MicController mic = MicController.mic;
        this.manager = this.menu.GetComponentInChildren<TeslaGUIManager>();
        this.manager.openAutomatically = false;
        return null;
    }

    public void Update()
    {
        if (this.started)
        {
            // The destroyed flag keeps repeated key presses from calling EndMovie more than once.
            if (!UnityEngine.Input.anyKeyDown || this.destroyed)
                return;
            this.destroyed = true;
            this.EndMovie();
        }
        else
        {
            if (this.skipUpdate != 0)
            {
                this.skipUpdate--;
            }
            else
            {
                this.started = true;
                this.StartCoroutine(this.StartMovie());
            }
        }
    }

    public IEnumerator StartMovie()
    {
        used = true;
        while (!this.movieTexture.isReadyToPlay || !this.audioSource.clip.isReadyToPlay)
            yield return null;
        this.movieTexture.Play();
        this.audioSource.Play();
        // Waiting for playback to begin keeps the next loop from exiting at once and ending the
        // movie before it shows.
        if (!this.movieTexture.isPlaying)
        {
            while (!this.movieTexture.isPlaying)
                yield return new WaitForSeconds(0.1f);
        }

        while (this.movieTexture.isPlaying)
            yield return new WaitForSeconds(0.1f);
        this.EndMovie();
    }

    public void EndMovie()
    {
        manager.OpenMenu();
        UnityEngine.Object.Destroy(this.gameObject);
    }
}
