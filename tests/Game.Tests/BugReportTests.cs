/*
 * Tests bug reporting against a ReportServer on fixed ports: a report sent from the in-game
 * button, a report with no server running, and a plain editor connection. xUnit makes a new
 * instance for each test, so each test has its own server, which Dispose stops before the base
 * cleanup.
 */
using System.IO;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class BugReportTests : World
{
	// The ports of Assets/Plugins/PeltaVel/Config/ServerSettings.txt.
	const int ServerPort = 47001, DeveloperPort = 47002;

	readonly ReportServer server = new ReportServer();

	public override void Dispose()
	{
		server.Stop();
		base.Dispose();
	}

	void StartServer() { server.Start(ServerPort, DeveloperPort, Path.Combine(saveDir, "reports")); }

	[Fact]
	public void ReportABugButtonSendsTheSceneAttachmentsAndScreenshot()
	{
		StartServer();
		Host.Build(() => new GameObject("t").AddComponent<BugTest>());
		Host.Run(1);
		Assert.Contains("Report a bug", Host.guiButtons);
		Host.ClickGUI("Report a bug");
		Host.Run(3);

		ReportServer.Report report = Assert.Single(server.Reports);
		Assert.Equal("<SceneName>", report.Scene);
		Assert.Equal(new[] { "<SavedGame>", "<Settings>" }, report.Attachments);
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, report.Screenshot[..4]);
		Assert.Contains("Log: BugReporter finished. Regards, the PeltaVel.", Host.log);
		Assert.DoesNotContain(Host.log, l => l.StartsWith("Warning: Bug report not sent"));
	}

	[Fact]
	public void ReportWithTheServerDownCallsBackFalse()
	{
		bool? sent = null;
		// StartServer is not called here, so nothing listens and the callback must get false.
		BugReporter.instance.ScreenShotAndSend("Street", ok => sent = ok, "save");
		Host.Run(3);
		Assert.False(sent);
		Assert.Contains(Host.log, l => l.StartsWith("Warning: Bug report not sent"));
	}

	[Fact]
	public void EditorConnectionReachesTheDeveloperPort()
	{
		StartServer();
		using (TcpClient client = ServerConnection.EditorConnection())
			Assert.True(client.Connected);
		// The server counts the connection on its own side, so this waits up to 100 × 10 ms = 1 s
		// for the count.
		for (int i = 0; i < 100 && server.DeveloperConnections == 0; i++) System.Threading.Thread.Sleep(10);
		Assert.Equal(1, server.DeveloperConnections);
		Assert.Empty(server.Reports);
	}
}
