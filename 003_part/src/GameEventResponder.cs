/*
 * Keeps a static registry of live responders, added in Awake and removed in OnDestroy. PlayerReset
 * scans the registry for connections that pair the PlayerReset event with a Destroy response.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameEventResponder : MonoBehaviour
{
	[NonSerialized]
	protected static List<GameEventResponder> responders = new List<GameEventResponder> ();

	public List<GameEventConnection> connections;

	public GameEventResponder ()
	{
		connections = new List<GameEventConnection> ();
	}

	public void Awake ()
	{
		responders.Add (this);
	}

	public void OnDestroy ()
	{
		responders.Remove (this);
	}

	public static void PlayerReset ()
	{
		foreach (GameEventResponder responder in responders) {
			foreach (GameEventConnection currentConnection in responder.connections) {
				if (currentConnection.gameEvent == GameEventEventType.PlayerReset && currentConnection.response == GameEventRespondType.Destroy)
					UnityEngine.Object.Destroy (responder.gameObject);
			}
		}
	}
}
