/*
 * Opens and closes a pair of gate animations. SetOpen ignores repeat calls while already open, but
 * SetClosed always replays the closing clips. Scene init and exit both play the reset clips and
 * mark the gate closed.
 */
using UnityEngine;
using System;

[Serializable]
public class OlegProtectiveGate : SceneBehaviour, IPBListener {
    public Animation topGate;
    public Animation botGate;

	private bool isOpen = false;

	public void SetOpen() {
		if(!isOpen) {
			isOpen = true;
		    topGate.Play("ProtGateTopDown");
		    botGate.Play("ProtGateBotDown");
		}
	}

	public void SetClosed() {
		isOpen = false;
	    topGate.Play("ProtGateTopUp");
	    botGate.Play("ProtGateBotUp");
	}

	public override void OnPushButton() {
		SetOpen();
	}

	public override void OnSceneExit() {
		Reset();
	}

	public override void OnSceneInit() {
		Reset();
	}

    public override void OnSceneEnter() {}

	public void Reset() {
		isOpen = false;
	    topGate.Play("ProtGateTopReset");
	    botGate.Play("ProtGateBotReset");
	}
}
