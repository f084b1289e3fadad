/*
 * Plays this object's legacy animation after random delays between the minimum and maximum wait.
 * Each play notifies every IRandomPlayAnimationListener on the object. With fireOnce it plays
 * once, waits out the clip and deactivates the object. Otherwise it repeats forever.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class RandomPlayAnimation : MonoBehaviour {
	public float minimumWaitTime = 1;
	public float maximumWaitTime = 3;
	public bool fireOnce;
    
    private List<IRandomPlayAnimationListener> listeners = new List<IRandomPlayAnimationListener>();

    public void Awake()
    {
        // Listeners are gathered once, so components added later are not notified.
        foreach ( MonoBehaviour component in GetComponents<MonoBehaviour>() )
            if ( component is IRandomPlayAnimationListener ) listeners.Add(component as IRandomPlayAnimationListener);
    }

	public void Start () {
		if ( fireOnce ) StartCoroutine( WaitAndFireAndDeactivate() );
		else StartCoroutine( WaitAndFireLoop() );
	}

	public IEnumerator WaitAndFireAndDeactivate() {
		yield return new WaitForSeconds(Random.Range(minimumWaitTime, maximumWaitTime));
		PlayAnimation();
		// Waits the clip's full length before hiding the object.
		yield return new WaitForSeconds(animation.clip.length);
		gameObject.SetActive(false);
	}

	public IEnumerator WaitAndFireLoop() {
	    while(true)
	    {
	    	// Each delay is measured from the previous play call, not from the clip's end.
	    	yield return new WaitForSeconds(Random.Range(minimumWaitTime, maximumWaitTime));
	    	PlayAnimation();
	    }
	}

	public void PlayAnimation()
	{
		animation.Play();
        foreach(IRandomPlayAnimationListener component in listeners)
        {
            component.OnAnimationPlayed();
        }
	}
}
