// Stand-in for the game's server that ELSANO.ClientSocket talks to: one line in, one line out.
// "TIME" is answered with the server clock (DateTime.Now ticks); "AD <text>" records a watched ad.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
	public class Server
	{
		public readonly List<string> AdReports = new List<string>();
		// Added to the clock, so a test can start the game again hours later.
		public TimeSpan ClockOffset = TimeSpan.Zero;
		TcpListener m_listener;

		public static Server Start(int port)
		{
			Server server = new Server();
			server.m_listener = new TcpListener(IPAddress.Loopback, port);
			server.m_listener.Start();
			new Thread(server.Serve) { IsBackground = true }.Start();
			return server;
		}

		public void Stop()
		{
			m_listener.Stop();
		}

		void Serve()
		{
			try
			{
				while (true)
				{
					using (TcpClient client = m_listener.AcceptTcpClient())
					{
						StreamReader reader = new StreamReader(client.GetStream());
						StreamWriter writer = new StreamWriter(client.GetStream());
						string line = reader.ReadLine() ?? "";
						if (line == "TIME")
						{
							writer.WriteLine((DateTime.Now + ClockOffset).Ticks);
						}
						else if (line.StartsWith("AD "))
						{
							lock (AdReports)
							{
								AdReports.Add(line.Substring(3));
							}
							Console.WriteLine("[server] ad watched: " + line.Substring(3));
							writer.WriteLine("OK");
						}
						else
						{
							writer.WriteLine("ERR");
						}
						writer.Flush();
					}
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			catch (InvalidOperationException)
			{
			}
		}
	}
}
