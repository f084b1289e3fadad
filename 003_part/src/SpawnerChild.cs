/*
 * Tracks live spawned copies per spawner token in a static map and tells the spawner when a copy
 * goes away. Setting spawner records the token and adds this copy to that token's list, which
 * Spawner.Count reads. Die removes the copy, drops an emptied list, and asks an active spawner for
 * a replacement. DieImmediately sets deactivated, so the later OnDestroy does not call Die a
 * second time.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpawnerChild : MonoBehaviour
{
	private Spawner _spawner;
	private string _token;
	
	// This static counter is used in count.
	[System.NonSerialized] private static Dictionary<string, List<SpawnerChild>> allSpawnerChildren = new Dictionary<string, List<SpawnerChild>>();

	private bool deactivated = false;
	
	public static int Count(string t)
	{
		List<SpawnerChild> sc = null;
		allSpawnerChildren.TryGetValue( t, out sc );
		return ( sc == null ) ? 0 : sc.Count;
	}
	
	public Spawner spawner
	{
		set
		{
			_spawner = value;
			if( _spawner ) { _token = _spawner.token; }
			
			if( !string.IsNullOrEmpty(_token) )
			{
				List<SpawnerChild> sc = null;
				allSpawnerChildren.TryGetValue( _token, out sc );
				if( sc == null ) { allSpawnerChildren[_token] = sc = new List<SpawnerChild>(); }
				
				sc.Add( this );
			}
		}
		get
		{
			if( !string.IsNullOrEmpty(_token) )
			{
				if( !_spawner )
				{
					// If the spawner reference has been lost, it is looked up again by token.
					_spawner = Spawner.GetByToken( _token );
				}
			}
			return _spawner;
		}
	}
		
	public void Die()
	{
		if( !string.IsNullOrEmpty(_token) )
		{
			List<SpawnerChild> sc = null;
			allSpawnerChildren.TryGetValue( _token, out sc );
			if( sc != null )
			{
				sc.Remove( this );
				if( sc.Count == 0 )
				{
					allSpawnerChildren.Remove( _token );
				}
			}
		}
		
		if(spawner && spawner.gameObject.activeSelf) { spawner.Another(); } 
	}

	public void OnDestroy()
	{
		if( !deactivated ) { Die(); }
	}
	
	public void DieImmediately()
	{
		if( !deactivated ) { Die(); }
		deactivated = true;
	}
}
