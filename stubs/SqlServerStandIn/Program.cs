// Stand-in for SQL Server: a TDS server on 127.0.0.1 that keeps its data in a new SQLite file.
// Usage: SqlServerStandIn <port> <sqlite-file> <schema.sql>
using System.Net;
using System.Net.Sockets;
using SqlServerStandIn;

if (args.Length < 3)
{
    Console.Error.WriteLine("usage: SqlServerStandIn <port> <sqlite-file> <schema.sql>");
    return 2;
}
int port = int.Parse(args[0]);
// the port first, so that a second start on a taken port leaves the first one's file alone
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
var engine = new SqlEngine(args[1]);
engine.Execute(File.ReadAllText(args[2]), null);
Console.WriteLine("SqlServerStandIn listening on 127.0.0.1," + port + " (SQLite file " + Path.GetFullPath(args[1]) + ")");
while (true)
{
    var client = listener.AcceptTcpClient();
    client.NoDelay = true;
    var session = new TdsSession(client, engine);
    new Thread(session.Run) { IsBackground = true, Name = "tds" }.Start();
}
