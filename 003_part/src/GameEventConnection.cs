/*
 * Pairs one game event type with the response that a responder makes to it.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class GameEventConnection
{
	public GameEventEventType gameEvent;

	public GameEventRespondType response;
}
