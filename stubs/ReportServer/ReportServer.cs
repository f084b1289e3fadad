// Stand-in for the game's bug-report server, which ServerConnection reaches: it listens on loopback
// on the server port for BugReporter's reports and stores each one as a folder, and accepts
// the developer connection on the developer port.
//
// A report on the wire (integers 32-bit little-endian): the scene (length, UTF-8 bytes), the
// attachment count, each attachment (length, UTF-8 bytes), the screenshot (length, PNG bytes).
// Once the report is stored the server answers one byte, 1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class ReportServer
{
	/// <summary>A stored report: its folder holds scene.txt, attachment1.txt … and screenshot.png.</summary>
	public sealed class Report
	{
		public string Folder;
		public string Scene;
		public string[] Attachments;
		public byte[] Screenshot;
	}

	readonly object gate = new object();
	readonly List<Report> reports = new List<Report>();
	readonly List<TcpListener> listeners = new List<TcpListener>();
	readonly List<TcpClient> open = new List<TcpClient>();
	string store;
	int developerConnections;

	/// <summary>The reports received since Start, in the order they were stored.</summary>
	public IList<Report> Reports
	{
		get { lock (gate) return reports.ToArray(); }
	}

	/// <summary>How many developer connections were accepted since Start.</summary>
	public int DeveloperConnections
	{
		get { lock (gate) return developerConnections; }
	}

	/// <summary>Listens on loopback on both ports; reports go to numbered folders in storeFolder.</summary>
	public void Start(int serverPort, int developerPort, string storeFolder)
	{
		store = Path.GetFullPath(storeFolder);
		Directory.CreateDirectory(store);
		lock (gate)
		{
			reports.Clear();
			developerConnections = 0;
		}
		Listen(serverPort, ReceiveReport);
		Listen(developerPort, AcceptDeveloper);
	}

	/// <summary>Stops listening and closes the connections still open.</summary>
	public void Stop()
	{
		lock (gate)
		{
			foreach (TcpListener listener in listeners)
				listener.Stop();
			listeners.Clear();
			foreach (TcpClient client in open)
				client.Close();
			open.Clear();
		}
	}

	void Listen(int port, Action<NetworkStream> serve)
	{
		// "localhost" may resolve to either loopback address: both are listened on, IPv6 where the
		// machine has it.
		Open(new TcpListener(IPAddress.Loopback, port), serve, true);
		if (Socket.OSSupportsIPv6)
			Open(new TcpListener(IPAddress.IPv6Loopback, port), serve, false);
	}

	void Open(TcpListener listener, Action<NetworkStream> serve, bool required)
	{
		try
		{
			listener.Start();
		}
		catch (SocketException)
		{
			if (required)
				throw;
			return;
		}
		lock (gate)
			listeners.Add(listener);
		Thread accepting = new Thread(() =>
		{
			try
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					ThreadPool.QueueUserWorkItem(_ => Serve(client, serve));
				}
			}
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
			catch (InvalidOperationException) { }
		});
		accepting.IsBackground = true;
		accepting.Start();
	}

	void Serve(TcpClient client, Action<NetworkStream> serve)
	{
		lock (gate)
			open.Add(client);
		try
		{
			client.ReceiveTimeout = 30000;
			serve(client.GetStream());
		}
		catch (Exception)
		{
			// A broken or malformed connection is dropped; nothing is stored for it.
		}
		finally
		{
			lock (gate)
				open.Remove(client);
			client.Close();
		}
	}

	void ReceiveReport(NetworkStream stream)
	{
		BinaryReader reader = new BinaryReader(stream);
		string scene = Encoding.UTF8.GetString(ReadBlock(reader));
		int count = reader.ReadInt32();
		if (count < 0)
			throw new InvalidDataException("negative attachment count");
		string[] attachments = new string[count];
		for (int i = 0; i < count; i++)
			attachments[i] = Encoding.UTF8.GetString(ReadBlock(reader));
		byte[] screenshot = ReadBlock(reader);
		Store(scene, attachments, screenshot);
		stream.WriteByte(1);
		stream.Flush();
	}

	static byte[] ReadBlock(BinaryReader reader)
	{
		int length = reader.ReadInt32();
		if (length < 0)
			throw new InvalidDataException("negative length");
		byte[] bytes = reader.ReadBytes(length);
		if (bytes.Length != length)
			throw new EndOfStreamException();
		return bytes;
	}

	void Store(string scene, string[] attachments, byte[] screenshot)
	{
		lock (gate)
		{
			int number = 1;
			string folder;
			while (Directory.Exists(folder = Path.Combine(store, "report-" + number.ToString("D4"))))
				number++;
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "scene.txt"), scene);
			for (int i = 0; i < attachments.Length; i++)
				File.WriteAllText(Path.Combine(folder, "attachment" + (i + 1) + ".txt"), attachments[i]);
			File.WriteAllBytes(Path.Combine(folder, "screenshot.png"), screenshot);
			reports.Add(new Report { Folder = folder, Scene = scene, Attachments = attachments, Screenshot = screenshot });
		}
	}

	void AcceptDeveloper(NetworkStream stream)
	{
		lock (gate)
			developerConnections++;
		// What a developer tool sends is not known here: it is read and dropped until it closes.
		stream.CopyTo(Stream.Null);
	}

	/// <summary>
	/// Runs the server on the ports of ServerSettings.txt until Enter.
	/// Arguments: [settings file] [store folder]; by default the settings file is looked for as
	/// Assets/Plugins/PeltaVel/Config/ServerSettings.txt above the current folder, and reports go
	/// to BugReports in the temp folder.
	/// </summary>
	public static void Main(string[] args)
	{
		string settings = args.Length > 0 ? args[0] : FindSettings();
		string storeFolder = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "BugReports");
		string[] lines = File.ReadAllLines(settings);
		int serverPort = int.Parse(lines[1]);
		int developerPort = int.Parse(lines[2]);
		ReportServer server = new ReportServer();
		server.Start(serverPort, developerPort, storeFolder);
		Console.WriteLine("Report server on localhost ports " + serverPort + " (reports) and " + developerPort + " (developer), storing in " + Path.GetFullPath(storeFolder) + ". Enter stops it.");
		Console.ReadLine();
		server.Stop();
		Console.WriteLine(server.Reports.Count + " report(s) received.");
	}

	static string FindSettings()
	{
		const string relative = "Assets/Plugins/PeltaVel/Config/ServerSettings.txt";
		for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
			if (File.Exists(Path.Combine(d.FullName, relative)))
				return Path.Combine(d.FullName, relative);
		for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			if (File.Exists(Path.Combine(d.FullName, relative)))
				return Path.Combine(d.FullName, relative);
		throw new FileNotFoundException("ServerSettings.txt not found above the current folder", relative);
	}
}
