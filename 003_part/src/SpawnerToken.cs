/*
 * Holds the name that identifies a spawner; uniqueToken and ToString both return spawnerName.
 */
using UnityEngine;

[ExecuteInEditMode]
[System.Serializable]
public class SpawnerToken : MonoBehaviour
{
	public string spawnerName;
	public string uniqueToken { get { return spawnerName; } set { spawnerName = value; } }

	public void Awake()
	{
	}
	
	public override string ToString()
	{
		return uniqueToken;
	}
}
