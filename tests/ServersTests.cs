// Tests of the stand-in for the game's servers, reached through it as a proxy (never directly).
using System;
using System.IO;
using System.Net;
using ICSharpCode.SharpZipLib.Zip;
using Protocols;
using Protocols.Util;
using Servers;
using Xunit;

namespace Tests
{
	public class ServersTests : IDisposable
	{
		string data = Path.Combine(Path.GetTempPath(), "servers-" + Guid.NewGuid().ToString("N"));
		ServerStandIn server;

		public ServersTests()
		{
			Directory.CreateDirectory(Path.Combine(data, "bundles/common/sub"));
			File.WriteAllText(Path.Combine(data, "bundles/common/a.txt"), "aaaa");
			File.WriteAllText(Path.Combine(data, "bundles/common/sub/b.txt"), "bb");
			server = ServerStandIn.Start(0, data, Path.Combine(data, "bundles"));
		}

		public void Dispose()
		{
			server.Stop();
			Directory.Delete(data, true);
		}

		HttpWebResponse Send(string url, Protocol message)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Proxy = new WebProxy("http://127.0.0.1:" + server.Port);
			if (message != null)
			{
				BinaryOutputStream output = new BinaryOutputStream();
				output.WriteInt(message.type);
				byte[] body = message.Serialize(output).ToBytes();
				request.Method = "POST";
				using (Stream stream = request.GetRequestStream())
				{
					stream.Write(body, 0, body.Length);
				}
			}
			try
			{
				return (HttpWebResponse)request.GetResponse();
			}
			catch (WebException e)
			{
				return (HttpWebResponse)e.Response;
			}
		}

		byte[] Bytes(HttpWebResponse response)
		{
			using (response)
			{
				MemoryStream memory = new MemoryStream();
				response.GetResponseStream().CopyTo(memory);
				return memory.ToArray();
			}
		}

		T Reply<T>(string url, Protocol message) where T : Protocol, new()
		{
			BinaryInputStream input = new BinaryInputStream(Bytes(Send(url, message)));
			input.ReadInt();
			return input.ReadObject<T>();
		}

		LoginRe Login(string device)
		{
			return Reply<LoginRe>("http://203.0.113.10:6000/loginserver/", new DefaultLogin(103) { deviceId = device });
		}

		[Fact]
		public void LoginKeepsOneUserPerDevice()
		{
			LoginRe first = Login("dev-a"), again = Login("dev-a"), other = Login("dev-b");
			Assert.Equal(0, first.retcode);
			Assert.Equal(first.userId, again.userId);
			Assert.NotEqual(first.userId, other.userId);
			Assert.Equal("http://127.0.0.1:" + server.Port + "/gameserver/", first.gameserver);
			File.WriteAllText(Path.Combine(data, "servers.json"), "{ \"maintenance\": true }");
			Assert.Equal(1, Login("dev-a").retcode);
		}

		[Fact]
		public void ChallengeChecksTheToken()
		{
			LoginRe login = Login("dev-c");
			string url = "http://203.0.113.10:6000/gameserver/";
			Assert.Equal(0, Reply<ChallengeRe>(url, new Challenge { userId = login.userId, token = login.token }).retcode);
			Assert.Equal(1, Reply<ChallengeRe>(url, new Challenge { userId = login.userId, token = "wrong" }).retcode);
		}

		[Fact]
		public void BundleIsAStableZip()
		{
			string url = "http://203.0.113.10:6200/operate/DownloadFile.html?fileName=";
			HttpWebResponse response = Send(url + "common.assetbundle", null);
			byte[] zip = Bytes(response);
			Assert.Equal(zip.Length, response.ContentLength);
			Assert.Equal(zip, Bytes(Send(url + "common.assetbundle", null)));
			ZipInputStream input = new ZipInputStream(new MemoryStream(zip));
			Assert.Equal("a.txt", input.GetNextEntry().Name);
			Assert.Equal("aaaa", new StreamReader(input).ReadToEnd());
			Assert.Equal("sub/b.txt", input.GetNextEntry().Name);
			using (response = Send(url + "missing.assetbundle", null))
			{
				Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
			}
		}
	}
}
