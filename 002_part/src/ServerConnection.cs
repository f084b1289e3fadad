/*
 * Reads the domain and both ports from the settings file under the Unity data path once, in the
 * static constructor. It then opens TCP connections to the domain's first resolved address on
 * either the developer port or the server port. If the file is missing or short, the constructor
 * throws, and every later use of the class fails.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;

public static class ServerConnection {
	[System.NonSerialized]
	private static string domain;
	[System.NonSerialized]
	private static int server_port;
	[System.NonSerialized]
	private static int developer_port;
	
	static ServerConnection () {
		// What the settings macro generates from the config file: line 0 the domain, line 1 the
		// server port, line 2 the developer port.
		string[] file = System.IO.File.ReadAllLines(new StringBuilder(UnityEngine.Application.dataPath).Append("/Plugins/PeltaVel/Config/ServerSettings.txt").ToString());
		ServerConnection.domain = file[0];
		ServerConnection.server_port = int.Parse(file[1]);
		ServerConnection.developer_port = int.Parse(file[2]);
	}
	
	public static TcpClient EditorConnection () {
		// Only the first DNS result is tried, and a domain that does not resolve throws here.
		IPAddress[] addr = Dns.GetHostAddresses(domain);
		IPEndPoint rep_end = new IPEndPoint(addr[0], developer_port);
		TcpClient client = new TcpClient();
		try {
			client.Connect(rep_end);
		} catch {
			// A failed connect closes the client before rethrowing. The caller therefore gets
			// either a connected client, which it must close, or an exception.
			client.Close();
			throw;
		}
		return client;
	}
	
	public static TcpClient ReporterConnection () {
		IPAddress[] addr = Dns.GetHostAddresses(domain);
		IPEndPoint rep_end = new IPEndPoint(addr[0], server_port);
		TcpClient client = new TcpClient();
		try {
			client.Connect(rep_end);
		} catch {
			client.Close();
			throw;
		}
		return client;
	}
}
