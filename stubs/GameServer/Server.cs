// Stand-in of the game's web service: a small HTTP/1.1 listener on 127.0.0.1 (origin-form and proxy-form request lines).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	/// <summary>Serves POST {any path}/{Action} with a JSON body; answers JSON with Connection: close.</summary>
	public class Server
	{
		readonly Service service = new Service();
		TcpListener listener;
		volatile bool running;

		/// <summary>Starts listening on 127.0.0.1:port (0 = any free port) and returns the bound port.</summary>
		public int Start(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			running = true;
			Thread thread = new Thread(AcceptLoop);
			thread.IsBackground = true;
			thread.Start();
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		public void Stop()
		{
			running = false;
			listener.Stop();
		}

		void AcceptLoop()
		{
			while (running)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Handle(client));
			}
		}

		void Handle(TcpClient client)
		{
			using (client)
			{
				try
				{
					client.ReceiveTimeout = 10000;
					NetworkStream stream = client.GetStream();
					string head = ReadHead(stream);
					if (head == null)
					{
						return;
					}
					string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
					string[] requestLine = lines[0].Split(' ');
					Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					for (int i = 1; i < lines.Length; i++)
					{
						int colon = lines[i].IndexOf(':');
						if (colon > 0)
						{
							headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
						}
					}
					string expect;
					if (headers.TryGetValue("Expect", out expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
					{
						Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
					}
					string lengthText;
					int length = 0;
					if (headers.TryGetValue("Content-Length", out lengthText))
					{
						int.TryParse(lengthText, out length);
					}
					byte[] body = new byte[Math.Max(0, length)];
					int read = 0;
					while (read < body.Length)
					{
						int n = stream.Read(body, read, body.Length - read);
						if (n <= 0)
						{
							break;
						}
						read += n;
					}
					string action = requestLine.Length > 1 ? ActionOf(requestLine[1]) : string.Empty;
					string key, session;
					headers.TryGetValue("X-Webservice-Key", out key);
					headers.TryGetValue("X-Webservice-Session", out session);
					int status;
					string answer = service.Answer(action, Encoding.UTF8.GetString(body, 0, read), key, session, out status);
					byte[] answerBytes = Encoding.UTF8.GetBytes(answer);
					Write(stream, "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\n" +
						"Content-Type: application/json; charset=utf-8\r\n" +
						"Content-Length: " + answerBytes.Length + "\r\n" +
						"Connection: close\r\n\r\n");
					stream.Write(answerBytes, 0, answerBytes.Length);
					stream.Flush();
				}
				catch (IOException)
				{
				}
				catch (SocketException)
				{
				}
			}
		}

		// Request head up to the blank line (null if the peer closed first).
		static string ReadHead(NetworkStream stream)
		{
			List<byte> bytes = new List<byte>();
			while (true)
			{
				int b = stream.ReadByte();
				if (b < 0)
				{
					return null;
				}
				bytes.Add((byte)b);
				int n = bytes.Count;
				if (n >= 4 && bytes[n - 4] == '\r' && bytes[n - 3] == '\n' && bytes[n - 2] == '\r' && bytes[n - 1] == '\n')
				{
					return Encoding.ASCII.GetString(bytes.ToArray(), 0, n - 4);
				}
			}
		}

		// "http://host:port/webservice/GetBillzAction?x" or "/webservice/GetBillzAction" -> "GetBillzAction"
		static string ActionOf(string target)
		{
			int scheme = target.IndexOf("://", StringComparison.Ordinal);
			if (scheme >= 0)
			{
				int slash = target.IndexOf('/', scheme + 3);
				target = slash < 0 ? "/" : target.Substring(slash);
			}
			int query = target.IndexOf('?');
			if (query >= 0)
			{
				target = target.Substring(0, query);
			}
			return target.Substring(target.LastIndexOf('/') + 1);
		}

		static void Write(NetworkStream stream, string text)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
