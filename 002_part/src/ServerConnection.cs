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
		// Placeholder values; the settings macro generates fields with these names from the config
		// file.
		ServerConnection.domain = new StringBuilder().Append("server.example").ToString();
		ServerConnection.server_port = 15174;
		ServerConnection.developer_port = 15175;
	}
	
	public static TcpClient EditorConnection () {
		// Only the first resolved address is used; an empty result makes the indexing throw.
		IPAddress[] addr = Dns.GetHostAddresses(domain);
		IPEndPoint rep_end = new IPEndPoint(addr[0], developer_port);
		TcpClient client = new TcpClient();
		// Connect blocks and throws on failure; the caller owns and must close the returned
		// client.
		client.Connect(rep_end);
		return client;
	}
	
	/// <summary>
	/// Same as EditorConnection but uses server_port.
	/// </summary>
	public static TcpClient ReporterConnection () {
		IPAddress[] addr = Dns.GetHostAddresses(domain);
		IPEndPoint rep_end = new IPEndPoint(addr[0], server_port);
		TcpClient client = new TcpClient();
		client.Connect(rep_end);
		return client;
	}
}
