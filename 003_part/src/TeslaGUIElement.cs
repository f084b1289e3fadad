/*
 * Runs a Unity menu button that plays hover, flip-in, flip-out and change animations with matching
 * menu sounds, and returns each animation's length so a caller can time what follows. Awake caches
 * the sound config, the audio pool, the shared GUI manager and the GUIAnimate and Animation
 * components, looking first on this object and then under an "AnimationContainer" child. The hover
 * handlers either toggle the script-activated objects or move the manager's selector light onto
 * the button. Flip-out schedules a delayed callable through TimeDelayFramework that hides the
 * child meshes once the clip has played, and flip-in shows them again at once. Subclasses hook in
 * through AfterAwake and Function.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class TeslaGUIElement : MonoBehaviour
{
    [Serializable]
    public enum SuitToggleMode
    {
        Default,
        OnlyWhenSuitToggling,
        OnlyWhenNotSuitToggling
    }

    /// <summary>
    /// Handed to TimeDelayFramework so the meshes are hidden after a delay; it keeps the element
    /// and ignores the arguments it is called with.
    /// </summary>
    private sealed class HideMeshCallable : ICallable
    {
        private readonly TeslaGUIElement element;

        public HideMeshCallable(TeslaGUIElement element)
        {
            this.element = element;
        }

        public object Call(object[] args)
        {
            element.SetMeshTo(false);
            return null;
        }
    }

    public MenuSet belongsToSet;

    public GameObject objectWithMainMesh;

    public string MouseOverAnimation = "button_over";

    public string MouseOverEndAnimation = "button_off";

    public string FlipInAnimation = "button_pop_in";

    public string FlipOutAnimation = "button_pop_out";

    public string ChangeAnimation = "button_change";

    public bool noAnimations;

    public bool noMouseOver;

    public bool objectsOnMouseOver;

    public bool mouseOverEndOnClick = true;

    public GameObject[] objectsToActivateFromScript;

    public bool isSelectable = true;

    /// <summary>
    /// The hover handlers read this field directly; writing it through isBlocked notifies the
    /// listeners first.
    /// </summary>
    private bool _isBlocked;

    public int xIndex;

    public int yIndex;

    public SuitToggleMode suitToggleMode;

    public TeslaGUIElementListener[] listeners;

    public MenuSounds localSoundConfig;

    public AudioSourcePool audioSources;

    protected GUIAnimate ourAnims;

    protected GUIAnimate ourSelectedAnims;

    protected Animation regularAnims;

    protected Animation regularSelectAnims;

    protected TeslaGUIManager manager;

    public bool isBlocked
    {
        get
        {
            return _isBlocked;
        }
        set
        {
            // Each listener is told the new value before the field changes, so a listener that
            // reads isBlocked during the call still sees the old value. Assigning the value it
            // already has notifies the listeners again.
            var enumerator = (listeners as ICollection).GetEnumerator();
            while (enumerator.MoveNext())
            {
                TeslaGUIElementListener teslaGUIElementListener = (TeslaGUIElementListener)enumerator.Current;
                teslaGUIElementListener.OnElementBlocked(value);
            }

            _isBlocked = value;
        }
    }

    public void Awake()
    {
        localSoundConfig = SoundConfig.config.menu;
        audioSources = GetComponent<AudioSourcePool>();
        // Script-activated objects start hidden, and hover or ActivateYourObject switches them on
        // later.
        if (objectsToActivateFromScript != null)
        {
            var enumerator = (objectsToActivateFromScript as ICollection).GetEnumerator();
            while (enumerator.MoveNext())
            {
                GameObject gameObject = (GameObject)enumerator.Current;
                gameObject.SetActive(false);
            }
        }

        manager = TeslaGUIManager.manager;
        if (!noAnimations)
        {
            ourAnims = GetComponent<GUIAnimate>();
            // Falls back to the "AnimationContainer" child when this object has no GUIAnimate of
            // its own.
            if (!ourAnims)
            {
                ourAnims = transform.Find("AnimationContainer").GetComponent<GUIAnimate>();
            }

            // The selection animations exist only in the nested container. When noMouseOver is set
            // they stay null, and the hover handlers skip them under the same flag.
            if (!noMouseOver)
            {
                ourSelectedAnims = transform.Find("AnimationContainer/SelectionAnimationContainer").GetComponent<GUIAnimate>();
                regularSelectAnims = transform.Find("AnimationContainer/SelectionAnimationContainer").GetComponent<Animation>();
            }

            regularAnims = GetComponent<Animation>();
            if (!regularAnims)
            {
                regularAnims = transform.Find("AnimationContainer").GetComponent<Animation>();
            }
        }

        // Runs last, so overrides can rely on every field cached above.
        AfterAwake();
    }

    public virtual void AfterAwake()
    {
    }

    /// <summary>
    /// Returns the hover clip's length in seconds, or 0 when the element is blocked or has
    /// animations or mouse-over turned off.
    /// </summary>
    public virtual float OnMouseOver()
    {
        if (!_isBlocked)
        {
            if (isSelectable)
            {
                if (objectsOnMouseOver)
                {
                    var enumerator = (objectsToActivateFromScript as ICollection).GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        GameObject gameObject = (GameObject)enumerator.Current;
                        gameObject.SetActive(true);
                    }
                }
                else
                {
                    // The light is placed on the button and then moved 4 units down z and 2 down
                    // y, so a button at (1,5,0) puts it at (1,3,-4). Each axis takes its own
                    // read-modify-write because Transform.position returns a copy.
                    TeslaGUIManager.manager.selectorLight.position = transform.position;
                    Vector3 lightPosition = TeslaGUIManager.manager.selectorLight.position;
                    lightPosition.z = TeslaGUIManager.manager.selectorLight.position.z - 4f;
                    TeslaGUIManager.manager.selectorLight.position = lightPosition;
                    lightPosition = TeslaGUIManager.manager.selectorLight.position;
                    lightPosition.y = TeslaGUIManager.manager.selectorLight.position.y - 2f;
                    TeslaGUIManager.manager.selectorLight.position = lightPosition;
                }
            }

            if (!noAnimations && !noMouseOver)
            {
                ourSelectedAnims.PlayAnimation(MouseOverAnimation);
                SoundConfig.play(audioSources.GetIdle(), localSoundConfig.hoverOn, SoundPriority.Menu);
                // The clip plays through GUIAnimate, but its length is read from the Animation on
                // the same selection container.
                return regularSelectAnims[MouseOverAnimation].length;
            }
        }

        return 0f;
    }

    /// <summary>
    /// Returns -1 when a click ends the hover and mouseOverEndOnClick is false. In that case the
    /// hover state is kept and only the change animation plays. Otherwise it hides the hover
    /// objects, reverses the hover clip and returns that clip's length.
    /// </summary>
    public virtual float OnMouseOverEnd(bool clicked)
    {
        if (!_isBlocked)
        {
            if (clicked && !mouseOverEndOnClick)
            {
                if (ourAnims)
                {
                    ourAnims.PlayAnimation(ChangeAnimation);
                }

                return -1f;
            }

            if (isSelectable && objectsOnMouseOver)
            {
                var enumerator = (objectsToActivateFromScript as ICollection).GetEnumerator();
                while (enumerator.MoveNext())
                {
                    GameObject gameObject = (GameObject)enumerator.Current;
                    gameObject.SetActive(false);
                }
            }

            if (!noAnimations && !noMouseOver)
            {
                SoundConfig.play(audioSources.GetIdle(), localSoundConfig.hoverOff, SoundPriority.Menu);
                // The hover clip plays backwards, so the length returned is that same clip's.
                ourSelectedAnims.PlayBackwardsImportant(MouseOverAnimation);
                return regularSelectAnims[MouseOverAnimation].length;
            }
        }

        return 0f;
    }

    /// <summary>
    /// The silent flag only leaves out the sound; the animation and the delayed hide still happen.
    /// </summary>
    public virtual float OnFlipOut(bool silent)
    {
        if (!noAnimations)
        {
            if (!silent)
            {
                SoundConfig.play(audioSources.GetIdle(), localSoundConfig.flippedOut, SoundPriority.Menu);
            }

            ourAnims.PlayAnimationImportant(FlipOutAnimation);
            var length = regularAnims[FlipOutAnimation].length;
            // Uses the manager's delay identifier. The meshes are hidden only after the clip's
            // length has passed, so the flip-out stays visible while it plays.
            TimeDelayFramework.AddWithId(length, TeslaGUIManager.timeDelayIdentifier, new HideMeshCallable(this));
            return length;
        }

        return 0f;
    }

    public virtual float OnFlipIn()
    {
        if (!noAnimations)
        {
            SoundConfig.play(audioSources.GetIdle(), localSoundConfig.flippedIn, SoundPriority.Menu);
            ourAnims.PlayAnimation(FlipInAnimation);
            // Turns the meshes back on at the start of the flip-in, undoing the hide from an
            // earlier flip-out.
            SetMeshTo(true);
            var length = regularAnims[FlipInAnimation].length;
            return length;
        }

        return 0f;
    }

    public virtual void OnChange()
    {
        if (!noAnimations)
        {
            ourAnims.PlayAnimation(ChangeAnimation);
        }
    }

    /// <summary>
    /// Gives the same length that OnFlipIn returns, without playing anything.
    /// </summary>
    public virtual float GetFlipInAnimLength()
    {
        var result = 0f;
        if (!noAnimations)
        {
            result = regularAnims[FlipInAnimation].length;
        }

        return result;
    }

    /// <summary>
    /// The base version has no action and returns null; subclasses override it to supply one.
    /// </summary>
    public virtual ICallable Function()
    {
        return null;
    }

    public void SetMeshTo(bool state)
    {
        // Unity's bool conversion is false for a destroyed component or object, which covers a
        // delayed hide that fires after the element is gone.
        if (this && gameObject)
        {
            var componentsInChildren = gameObject.transform.GetComponentsInChildren<MeshRenderer>();
            if (state)
            {
                var enumerator = componentsInChildren.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    MeshRenderer renderer = (MeshRenderer)enumerator.Current;
                    renderer.enabled = true;
                }

                return;
            }

            var enumerator2 = componentsInChildren.GetEnumerator();
            while (enumerator2.MoveNext())
            {
                MeshRenderer renderer = (MeshRenderer)enumerator2.Current;
                renderer.enabled = false;
            }
        }
    }

    /// <summary>
    /// Switches on every script-activated object, whatever the blocked or selectable state.
    /// </summary>
    public virtual void ActivateYourObject()
    {
        var enumerator = (objectsToActivateFromScript as ICollection).GetEnumerator();
        while (enumerator.MoveNext())
        {
            GameObject gameObject = (GameObject)enumerator.Current;
            gameObject.SetActive(true);
        }
    }
}
