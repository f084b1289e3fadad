/*
 * Draws a GUI button that asks BugReporter to screenshot and send a report, passing
 * BugReporterReturned as callback.
 */
using UnityEngine;

public class BugTest : MonoBehaviour
{
	void OnGUI () {

		if (GUILayout.Button ("Report a bug"))
		{
			BugReporter.instance.ScreenShotAndSend("<SceneName>",BugReporterReturned,
				"<SavedGame>","<Settings>");
		}
	}
	
	public void BugReporterReturned(bool success) {
		Debug.Log("BugReporter finished. Regards, the PeltaVel.");
	}
}
