// The stand-in for the game's servers: the resource pack, the update files and the announcement page.
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Servers
{
	public partial class ServerStandIn
	{
		// The files of <data>/resource/, zipped.
		private Response ResourcePack()
		{
			string folder = Path.Combine(dataFolder, "resource");
			return new Response(200, "application/zip", Zip(Directory.Exists(folder) ? folder : null));
		}

		// version.txt from the data folder, or X.assetbundle: the folder <bundles>/X/ zipped.
		private Response DownloadFile(Request request)
		{
			string name;
			if (!request.query.TryGetValue("fileName", out name) || name.IndexOfAny(new char[] { '/', '\\' }) >= 0 || name.Contains(".."))
			{
				return Response.NotFound;
			}
			if (name == "version.txt")
			{
				string file = Path.Combine(dataFolder, name);
				return File.Exists(file) ? new Response(200, "text/plain", File.ReadAllBytes(file)) : Response.NotFound;
			}
			const string suffix = ".assetbundle";
			if (name.Length > suffix.Length && name.EndsWith(suffix))
			{
				string folder = Path.Combine(bundlesFolder, name.Substring(0, name.Length - suffix.Length));
				if (Directory.Exists(folder))
				{
					return new Response(200, "application/zip", Zip(folder));
				}
			}
			return Response.NotFound;
		}

		// announcement_N.html for platform N, else announcement.html.
		private Response Announcement(Request request)
		{
			string platform;
			int n;
			string file = Path.Combine(dataFolder, request.query.TryGetValue("platform", out platform) && int.TryParse(platform, out n) ? "announcement_" + n + ".html" : "announcement.html");
			if (!File.Exists(file))
			{
				file = Path.Combine(dataFolder, "announcement.html");
			}
			return File.Exists(file) ? new Response(200, "text/html; charset=utf-8", File.ReadAllBytes(file)) : Response.NotFound;
		}

		// A folder's files (names relative to it, with forward slashes), deflated, in name order and
		// with a fixed time, so the same files always give the same bytes. A null folder: an empty zip.
		private static byte[] Zip(string folder)
		{
			string[] files = folder == null ? new string[0] : Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
			Array.Sort(files, StringComparer.Ordinal);
			MemoryStream memory = new MemoryStream();
			using (ZipOutputStream zip = new ZipOutputStream(memory))
			{
				zip.UseZip64 = UseZip64.Off;
				for (int i = 0; i < files.Length; i++)
				{
					byte[] bytes = File.ReadAllBytes(files[i]);
					string name = files[i].Substring(folder.Length).TrimStart('/', '\\').Replace('\\', '/');
					zip.PutNextEntry(new ZipEntry(name) { DateTime = new DateTime(2014, 1, 1), Size = bytes.Length });
					zip.Write(bytes, 0, bytes.Length);
					zip.CloseEntry();
				}
			}
			return memory.ToArray();
		}
	}
}
