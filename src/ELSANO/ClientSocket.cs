using UnityEngine;
using System;
using System.IO;
using System.Net.Sockets;

namespace ELSANO
{
	/// <summary>
	/// Talks to the game server over TCP, one line each way. The address is the setting
	/// Resources/ServerAddress ("host:port").
	/// Type 0 asks for the server time, sets the game clock from it and calls back; type 1
	/// reports a watched ad.
	/// </summary>
	public class ClientSocket
	{
		public delegate void _callBack();

		public void StartClient(int type, _callBack cb, string text = "")
		{
			string answer = Send(type == 0 ? "TIME" : "AD " + text);
			if (type == 0)
			{
				long ticks;
				// Without an answer the local clock stays, so login still goes on.
				if (long.TryParse(answer, out ticks))
				{
					AppGame.Instance.m_systemTime = new DateTime(ticks).AddSeconds(-Time.realtimeSinceStartup);
				}
				if (cb != null)
				{
					cb();
				}
			}
		}

		string Send(string line)
		{
			try
			{
				string[] address = (Resources.Load("ServerAddress") as TextAsset).text.Trim().Split(':');
				using (TcpClient client = new TcpClient())
				{
					client.ReceiveTimeout = 3000;
					if (!client.ConnectAsync(address[0], int.Parse(address[1])).Wait(3000))
					{
						return null;
					}
					StreamReader reader = new StreamReader(client.GetStream());
					StreamWriter writer = new StreamWriter(client.GetStream());
					writer.WriteLine(line);
					writer.Flush();
					return reader.ReadLine();
				}
			}
			catch (Exception ex)
			{
				Debug.LogError(ex.Message);
				return null;
			}
		}
	}
}
