using System;

using UnityEngine;

/// <summary>
/// Destroys the object this script is attached to once its ParticleSystem dies.
/// </summary>
[Serializable]
public class ParticleEnder : MonoBehaviour
{
    public float waitPerCheck = 1;
    public GameObject objectToDestroy;

    private ParticleSystem _particleSystem;

    public void Start()
    {
        _particleSystem = GetComponent<ParticleSystem>();
        // Polls once per waitPerCheck seconds, starting after one interval.
        InvokeRepeating("End",waitPerCheck,waitPerCheck);
    }

    public void End()
    {
        if (!_particleSystem.IsAlive())
            if ( objectToDestroy ) Destroy(objectToDestroy);
            else Destroy(gameObject);
    }
}
