using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

/// <summary>
/// Sends a bug report to the report server over ServerConnection.ReporterConnection(): the scene
/// name, the attachments (save, settings, log) and a screenshot. A box says so while it is sent.
/// On the wire, integers are 32-bit little-endian: the scene (length, UTF-8 bytes), the attachment
/// count, each attachment (length, UTF-8 bytes), the screenshot (length, PNG bytes). The server
/// answers one byte, 1 once it has stored the report.
/// </summary>
[Serializable]
public class BugReporter : MonoBehaviour {
	[NonSerialized]
	private static BugReporter _instance;

	public string bugBoxText = "Sending bug report...";

	private bool showingBugBox = false;
	private Action<bool> whenDone;
	// Number of the report on its way, 0 when none; a stopped report's routine sees it changed.
	private int sending = 0;
	private int reportCount = 0;

	public static BugReporter instance {
		get {
			// Made on first use and kept across level loads.
			if (!_instance) {
				GameObject obj = new GameObject("[BugReporter]");
				DontDestroyOnLoad(obj);
				_instance = obj.AddComponent<BugReporter>();
			}
			return _instance;
		}
	}

	public void ScreenShotAndSend(string scene, Action<bool> done, params string[] attachments) {
		// A report still on its way is given up first; its caller hears false.
		StopShowingBugBox(false);
		whenDone = done;
		reportCount = checked(reportCount + 1);
		sending = reportCount;
		StartCoroutine(ScreenShotAndSendRoutine(reportCount, scene, attachments));
	}

	/// <summary>
	/// Hides the box. A report not yet sent is given up, and its caller is told success.
	/// </summary>
	public void StopShowingBugBox(bool success) {
		showingBugBox = false;
		sending = 0;
		Action<bool> done = whenDone;
		whenDone = null;
		if (done != null) done(success);
	}

	public void OnGUI() {
		if (showingBugBox) GUILayout.Label(bugBoxText);
	}

	private IEnumerator ScreenShotAndSendRoutine(int report, string scene, string[] attachments) {
		// The screenshot is taken at the end of the frame and before the box shows, so the box is
		// not in it.
		yield return new WaitForEndOfFrame();
		string path = new StringBuilder(Application.persistentDataPath).Append("/BugReport.png").ToString();
		File.Delete(path);
		Application.CaptureScreenshot(path);
		// The engine may write the file some frames later.
		while (!File.Exists(path)) yield return null;
		byte[] screenshot = File.ReadAllBytes(path);
		if (sending != report) yield break;
		showingBugBox = true;
		// The box is drawn for a frame before the send holds the game up.
		yield return new WaitForEndOfFrame();
		if (sending != report) yield break;
		StopShowingBugBox(Send(scene, attachments, screenshot));
	}

	private static bool Send(string scene, string[] attachments, byte[] screenshot) {
		try {
			using (TcpClient client = ServerConnection.ReporterConnection()) {
				NetworkStream stream = client.GetStream();
				BinaryWriter writer = new BinaryWriter(stream);
				WriteText(writer, scene);
				writer.Write(attachments.Length);
				foreach (string attachment in attachments) WriteText(writer, attachment);
				writer.Write(screenshot.Length);
				writer.Write(screenshot);
				writer.Flush();
				return stream.ReadByte() == 1;
			}
		} catch (Exception e) {
			// The settings file missing or the server unreachable: the report is not sent.
			Debug.LogWarning(new StringBuilder("Bug report not sent: ").Append(e.Message).ToString());
			return false;
		}
	}

	private static void WriteText(BinaryWriter writer, string text) {
		byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
		writer.Write(bytes.Length);
		writer.Write(bytes);
	}
}
