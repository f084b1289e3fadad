/*
 * Plain serializable holder of audio source settings; every property just reads or writes its
 * backing field without checks or side effects.
 */
using UnityEngine;

[System.Serializable]
public class AudioSourceData
{

    /// <summary>
    /// Typed as System.Enum, so any enum value can be stored here.
    /// </summary>
    protected System.Enum _rolloffMode;
    protected float _panLevel;
    protected float _spread;
    protected float _dopplerLevel;
    protected int _priority;
    protected bool _bypassEffects;
    protected float _minDistance;
    protected float _maxDistance;
    protected bool _ignoreListenerVolume;

    // Use this for initialization
    public AudioSourceData()
    {
    }

    public System.Enum rolloffMode
    {
        get { return _rolloffMode; }
        set { _rolloffMode = value; }
    }

    public float panLevel
    {
        get { return _panLevel; }
        set { _panLevel = value; }
    }

    public float spread
    {
        get { return _spread; }
        set { _spread = value; }
    }

    public float dopplerLevel
    {
        get { return _dopplerLevel; }
        set { _dopplerLevel = value; }
    }

    public int priority
    {
        get { return _priority; }
        set { _priority = value; }
    }

    public bool bypassEffects
    {
        get { return _bypassEffects; }
        set { _bypassEffects = value; }
    }

    public float minDistance
    {
        get { return _minDistance; }
        set { _minDistance = value; }
    }

    public float maxDistance
    {
        get { return _maxDistance; }
        set { _maxDistance = value; }
    }

    public bool ignoreListenerVolume
    {
        get { return _ignoreListenerVolume; }
        set { _ignoreListenerVolume = value; }
    }
}
