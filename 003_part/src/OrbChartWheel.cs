/*
 * Shows collected orbs on a wheel and opens a barrier when enough are found. A connected button
 * calls OnPushButton. Run then reads the orb count from the saved game and plays the
 * representations forward one by one with ticks. On success it relays the press to the IPBListener
 * components on successTarget. Otherwise it rewinds the representations with failure sounds. Start
 * checks the save for an opened orb barrier and, if set, hides activatorTarget and jumps
 * everything to its end state through SetOpen.
 */
using System;
using System.Collections; // for methods that use "yield return"
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class OrbChartWheel : MonoBehaviour, IPBListener {
    /// <summary>
    /// Orbs are capped at this count, which is also the success threshold in Run.
    /// </summary>
    public const int orbsInChart = 15;

    /// <summary>
    /// One legacy Animation per orb slot, indexed by orb order.
    /// </summary>
    public Animation[] representations = new Animation[orbsInChart];
    /// <summary>
    /// Fraction of each clip's length to wait before the next orb starts while counting up.
    /// Example: a 0.5 second clip at 0.4 waits 0.2 seconds.
    /// </summary>
    [Range(0, 1)] public float forwardDeltaRelative;
    /// <summary>
    /// The same fraction, used while counting down.
    /// </summary>
    [Range(0, 1)] public float backwardDeltaRelative;
    public GameObject successTarget;
    public GameObject activatorTarget;

    /// <summary>
    /// Filled once in Awake from successTarget's components that implement IPBListener.
    /// </summary>
    private List<IPBListener> successListeners = new List<IPBListener>();
    private OrbDoorSounds localSoundConfig;
    private AudioSourcePool audioSources;

    public void Awake()
    {
        localSoundConfig = SoundConfig.config.orbDoor;
        audioSources = GetComponent<AudioSourcePool>();
        if ( successTarget )
        {
            foreach ( MonoBehaviour component in successTarget.GetComponents<MonoBehaviour>() )
                if ( component is IPBListener ) successListeners.Add(component as IPBListener);
        }
    }

    public void Start () {
        bool wasOpenedOnLoad = false;
        SavedGame.Load((SavedGameState s) => {
            // Bit test of Barrier.Orb in the saved openBarriers flags.
            if( (s.openBarriers & Barrier.Orb) != 0 ) wasOpenedOnLoad = true;
        });
        if ( wasOpenedOnLoad )
        {
            activatorTarget.SetActive(false);
            SetOpen();
        }
    }

    public void SetOpen()
    {
        // Time 1 at speed 1 starts the clip at its end, so it shows its final frame at once.
        successTarget.animation[successTarget.animation.clip.name].normalizedTime = 1;
        successTarget.animation[successTarget.animation.clip.name].speed = 1;
        successTarget.animation.Play();
        // Also snaps any PBAnimationActivator's custom target to its end.
        foreach ( MonoBehaviour component in successTarget.GetComponents<MonoBehaviour>() )
            if ( component is PBAnimationActivator ) {
                PBAnimationActivator pbAnimationComponent = component as PBAnimationActivator;
                pbAnimationComponent.customAnimationTarget[pbAnimationComponent.animationName].normalizedTime = 1;
                pbAnimationComponent.customAnimationTarget[pbAnimationComponent.animationName].speed = 1;
                pbAnimationComponent.customAnimationTarget.Play();
            }
        // Snaps every orb to its end frame. The returned waits are ignored.
        for ( int i = 0; i < orbsInChart; i++ )
            AnimateRepresentation(i, 1, 1, 1);
    }

    public void PushButton()
    {
        foreach(IPBListener component in successListeners)
        {
            component.OnPushButton();
        }
    }

    //called by connected platformer button
    public void OnPushButton() {
        StartCoroutine(Run());
    }

    public IEnumerator Run() {
        int orbsFound = 0;
        SavedGame.Load((SavedGameState s) => orbsFound = s.orbsFound.NumTrue());
        // Success is decided before clamping, so 17 orbs still succeed. The clamp to 15 then keeps
        // indexes inside representations.
        bool success = orbsFound >= orbsInChart;
        if ( orbsFound > orbsInChart ) orbsFound = orbsInChart;

        SoundConfig.play(audioSources.GetIdle(), localSoundConfig.count_start, SoundPriority.Default);
        // Waits for the whole count-up before the outcome.
        yield return StartCoroutine(CountUp(orbsFound));

        if ( success )
        {
            PushButton();
            SoundConfig.play(audioSources.GetIdle(), localSoundConfig.door_open, SoundPriority.Default);
        }
        else {
            SoundConfig.play(audioSources.GetIdle(), localSoundConfig.fail_start, SoundPriority.Default);
            yield return StartCoroutine(CountDown(orbsFound));
            SoundConfig.play(audioSources.GetIdle(), localSoundConfig.fail_end, SoundPriority.Default);
        }
    }

    public IEnumerator CountUp(int orbsFound) {
        // With zero orbs there are no ticks and no animations.
        if(orbsFound != 0)
        {
            for(int i = 0; i<orbsFound; i++)
            {
                SoundConfig.play(audioSources.GetIdle(), localSoundConfig.tick, SoundPriority.Default + 5);
                // The last orb waits its full clip so the wheel finishes before the outcome.
                // Earlier orbs overlap according to forwardDeltaRelative.
                if( i == orbsFound - 1)
                    yield return AnimateRepresentation(i, 0, 1, 1);
                else
                    yield return AnimateRepresentation(i, 0, 1, forwardDeltaRelative);
            }
        }
    }

    public IEnumerator CountDown(int orbsFound) {
        if(orbsFound != 0)
        {
            for ( int i = orbsFound - 1; i >= 0; i-- )
            {
                SoundConfig.play(audioSources.GetIdle(), localSoundConfig.fail_tick, SoundPriority.Default + 5);
                // Plays from the end at speed -1, last orb first.
                yield return AnimateRepresentation(i, 1, -1, backwardDeltaRelative);
            }
        }
    }
    /// <summary>
    /// Sets the clip state's time and speed, plays it and returns a wait of clip length times
    /// relativeWait. Example: a 1.2 second clip at 0.25 waits 0.3 seconds.
    /// </summary>
    public YieldInstruction AnimateRepresentation(int index, float normTime, float normSpeed, float relativeWait)
    {
        representations[index][representations[index].clip.name].normalizedTime = normTime;
        representations[index][representations[index].clip.name].speed = normSpeed;
        representations[index].Play();
        return new WaitForSeconds(representations[index].clip.length * relativeWait);
    }
}
