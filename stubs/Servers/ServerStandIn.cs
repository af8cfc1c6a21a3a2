// The stand-in for the game's servers: a small HTTP/1.1 server on 127.0.0.1 that answers each
// request by its path, whether the request line holds a plain path or a proxy's absolute URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Servers
{
	public class Request
	{
		public string method;
		public string path;
		public Dictionary<string, string> query = new Dictionary<string, string>();
		public byte[] body;
	}

	public class Response
	{
		public int status;
		public string contentType;
		public byte[] body;

		public Response(int status, string contentType, byte[] body)
		{
			this.status = status;
			this.contentType = contentType;
			this.body = body ?? new byte[0];
		}

		public static readonly Response NotFound = new Response(404, "text/plain", null);
	}

	public partial class ServerStandIn
	{
		private TcpListener listener;
		private string dataFolder;
		private string bundlesFolder;

		public int Port { get; private set; }

		public static ServerStandIn Start(int port, string dataFolder, string assetBundlesFolder)
		{
			ServerStandIn server = new ServerStandIn();
			server.dataFolder = Path.GetFullPath(dataFolder);
			server.bundlesFolder = Path.GetFullPath(assetBundlesFolder);
			Directory.CreateDirectory(server.dataFolder);
			server.LoadUsers();
			server.listener = new TcpListener(IPAddress.Loopback, port);
			server.listener.Start();
			server.Port = ((IPEndPoint)server.listener.LocalEndpoint).Port;
			new Thread(server.AcceptLoop) { IsBackground = true }.Start();
			return server;
		}

		public void Stop()
		{
			listener.Stop();
		}

		private void AcceptLoop()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return; // stopped
				}
				new Thread(() => Serve(client)) { IsBackground = true }.Start();
			}
		}

		private void Serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					Stream stream = client.GetStream();
					Request request = ReadRequest(stream);
					Response response;
					try
					{
						response = Route(request);
					}
					catch (Exception e)
					{
						Console.WriteLine(e);
						response = new Response(500, "text/plain", null);
					}
					Console.WriteLine(request.method + " " + request.path + " -> " + response.status);
					string reason = response.status == 200 ? "OK" : response.status == 400 ? "Bad Request" : response.status == 404 ? "Not Found" : "Server Error";
					Write(stream, "HTTP/1.1 " + response.status + " " + reason + "\r\nContent-Type: " + response.contentType
						+ "\r\nContent-Length: " + response.body.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(response.body, 0, response.body.Length);
				}
				catch (Exception)
				{
					// a request cut short or unreadable, or the client went away
				}
			}
		}

		private Response Route(Request request)
		{
			switch (request.method + " " + request.path)
			{
				case "POST /loginserver/": return Message(request, loginHandlers);
				case "POST /gameserver/": return Message(request, gameHandlers);
				case "GET /resource/": return ResourcePack();
				case "GET /operate/DownloadFile.html": return DownloadFile(request);
				case "GET /operate/announcement.html": return Announcement(request);
			}
			return Response.NotFound;
		}

		private static Request ReadRequest(Stream stream)
		{
			string[] parts = ReadLine(stream).Split(' ');
			string target = parts.Length > 1 ? parts[1] : "/";
			int scheme = target.IndexOf("://");
			if (scheme >= 0)
			{
				int slash = target.IndexOf('/', scheme + 3);
				target = slash >= 0 ? target.Substring(slash) : "/";
			}
			string[] pathAndQuery = target.Split(new char[] { '?' }, 2);
			Request request = new Request { method = parts[0], path = pathAndQuery[0] };
			foreach (string pair in pathAndQuery.Length > 1 ? pathAndQuery[1].Split('&') : new string[0])
			{
				string[] kv = pair.Split(new char[] { '=' }, 2);
				request.query[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
			}
			int length = 0;
			string line;
			while ((line = ReadLine(stream)) != "")
			{
				string[] header = line.Split(new char[] { ':' }, 2);
				string name = header[0].Trim().ToLowerInvariant();
				if (name == "content-length")
				{
					length = int.Parse(header[1].Trim());
				}
				else if (name == "expect" && header[1].Trim().ToLowerInvariant() == "100-continue")
				{
					Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
				}
			}
			request.body = new byte[length];
			for (int read = 0, n; read < length; read += n)
			{
				if ((n = stream.Read(request.body, read, length - read)) <= 0)
				{
					throw new IOException("body cut short");
				}
			}
			return request;
		}

		// A line without its CR LF; throws IOException at the end of the stream.
		private static string ReadLine(Stream stream)
		{
			StringBuilder line = new StringBuilder();
			for (int b; (b = stream.ReadByte()) != '\n'; )
			{
				if (b < 0)
				{
					throw new IOException("request cut short");
				}
				if (b != '\r')
				{
					line.Append((char)b);
				}
			}
			return line.ToString();
		}

		private static void Write(Stream stream, string text)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
