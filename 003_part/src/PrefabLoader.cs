using System;

using UnityEngine;

// Instantiates a prefab when created.  Really useful when a prefab has child prefabs underneath it in the
// heierarchy view, because they'll get linked.  Using this component you can unlink them via script at load time.
[Serializable]
public class PrefabLoader : MonoBehaviour
{
    public GameObject prefab;

    /// <summary>
    /// The placed object is swapped for a fresh prefab copy at the same pose and then removed.
    /// </summary>
    public void Start()
    {
        Instantiate(prefab, transform.position,transform.rotation);
        Destroy(gameObject);
    }
}
