/*
 * Runs the game out of process through GameRun. Host starts it with the servers answering or not
 * (its first argument), a scene, a run length and timed steps such as screen dumps, clicks and key
 * presses, and returns the log the tests search. Calls on one GameRun share its data folder,
 * server files and Prefs, so a later run sees what an earlier one downloaded, saved or had edited
 * on disk. One test instead runs the update scene in process, behind a small local HTTP listener
 * that takes the place of the proxy.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The update scene and the home scene, run in the host as a player would.
	/// </summary>
	public class HomeTests
	{
		/// <summary>
		/// Counts literal matches; Regex.Escape keeps the parentheses in names like NoticeUI(Clone)
		/// from acting as a regex group.
		/// </summary>
		static int Count(string text, string part)
		{
			return Regex.Matches(text, Regex.Escape(part)).Count;
		}

		[Fact]
		public void UpdateDownloadsNewBundlesThenGoesHome()
		{
			using (GameRun run = new GameRun())
			{
				string first = run.Host(true, "--seconds 4");
				Assert.Contains("DownloadAssets complete", first);
				Assert.Contains("[host] scene Home", first);
				using (ZipFile bundle = new ZipFile(Path.Combine(run.data, "game/common.assetbundle")))
				{
					Assert.NotNull(bundle.GetEntry("LuaMain.lua"));
				}
				Assert.Contains("\"AssetBundleVersionKey\":\"s:1\"", run.Prefs);

				// Same data folder: the saved bundle version matches, so nothing is downloaded
				// ("save filePath" is logged per download) and the game goes straight to Home.
				string again = run.Host(true, "--seconds 2");
				Assert.DoesNotContain("save filePath", again);
				Assert.Contains("[host] scene Home", again);
			}
		}

		[Fact]
		public void UpdateOffWifiAsksAndWithServersDownQuits()
		{
			using (GameRun run = new GameRun())
			{
				// Steps are time:action; declining the mobile-network download at 2 seconds quits
				// before any bundle is written.
				string cancelled = run.Host(true, "--network mobile --seconds 4 1.5:screen 2:click:Close");
				Assert.Contains("Download it over the mobile network?", cancelled);
				Assert.Contains("Application.Quit", cancelled);
				Assert.False(File.Exists(Path.Combine(run.data, "game/common.assetbundle")));

				string confirmed = run.Host(true, "--network mobile --seconds 4 1.5:click:Confirm");
				Assert.Contains("save filePath", confirmed);
				Assert.True(File.Exists(Path.Combine(run.data, "game/common.assetbundle")));

				// With the first argument false the servers don't answer, so the update fails into
				// the network alert and confirming it quits.
				string down = run.Host(false, "--seconds 4 1.5:screen 2:click:Confirm");
				Assert.Contains("The network is unavailable.", down);
				Assert.Contains("Application.Quit", down);

				// A file the server does not have fails the download with the same alert.
				File.WriteAllText(Path.Combine(run.serverData, "version.txt"), "version=2\nprefabs={common.assetbundle,Missing.assetbundle}");
				string missing = run.Host(true, "--seconds 4 1.5:screen 2:click:Confirm");
				Assert.Contains("The network is unavailable.", missing);
				Assert.Contains("Application.Quit", missing);
			}
		}

		[Fact]
		public void UpdatePassesOverAFileTheServerSendsEmpty()
		{
			// Port 0 lets the system pick a free port, read back from LocalEndpoint for the proxy
			// below.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						using (TcpClient client = listener.AcceptTcpClient())
						{
							StreamReader reader = new StreamReader(client.GetStream());
							// Only the request line decides the reply: a request for version.txt
							// gets a one-bundle list, and any other path gets a 200 with an empty
							// body.
							string body = reader.ReadLine().Contains("version.txt") ? "version=2\nprefabs={Empty.assetbundle}" : "";
							// Reads the remaining headers up to the blank line before writing the
							// reply.
							while (reader.ReadLine() != "")
							{
							}
							// Content-Length uses the string length, which equals the byte count
							// here only because the body is ASCII.
							byte[] bytes = Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
							client.GetStream().Write(bytes, 0, bytes.Length);
						}
					}
				}
				catch (SocketException)
				{
				}
			}) { IsBackground = true }.Start();
			using (GameScene scene = new GameScene("Update"))
			{
				WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
				scene.RunUntil(() => scene.log.ToString().Contains("DownloadAssets complete"));
				// The empty reply is logged as not on the server exactly once, and the update
				// still completes.
				Assert.Equal(1, Count(scene.log.ToString(), "this file is not on server"));
			}
			// Stopping the listener makes the blocked AcceptTcpClient throw SocketException, which
			// the catch swallows so the background thread ends.
			listener.Stop();
		}

		[Fact]
		public void LoginKeepsTheReplyFetchesTheResourcePackOnceAndShowsTheDailyReward()
		{
			using (GameRun run = new GameRun())
			{
				Directory.CreateDirectory(Path.Combine(run.serverData, "resource/images"));
				File.WriteAllText(Path.Combine(run.serverData, "resource/images/banner.txt"), "banner");
				string first = run.Host(true, "--scene Home --seconds 3 2:screen");
				Assert.Contains("LoginReward(Clone)", first);
				// A file under resource/images on the server ends up under resource/102_images in
				// the data folder.
				Assert.Equal("banner", File.ReadAllText(Path.Combine(run.data, "resource/102_images/banner.txt")));
				Assert.Contains("CurrentServerTimeKey", run.Prefs);
				Assert.Contains("\"ResourceVersion\":\"s:1\"", run.Prefs);
				string saved = Path.Combine(run.data, "resource/102_activity.json");
				Assert.Contains("\"count\": 800", File.ReadAllText(saved));

				// The next log-in reads the saved list (changed here) and downloads nothing.
				File.WriteAllText(saved, File.ReadAllText(saved).Replace("\"count\": 800", "\"count\": 777"));
				string claimed = run.Host(true, "--scene Home --seconds 8 2:screen 3:click:Submit 5:screen 6:key:Escape 7:screen");
				Assert.Contains("Count \"777\"", claimed);
				Assert.Contains("web view shown: Announcement", claimed);
				Assert.Equal(1, Count(claimed, "NoticeUI(Clone)"));
				// Nothing after the Escape step mentions NoticeUI, so Escape closed the notice.
				Assert.DoesNotContain("NoticeUI", claimed.Substring(claimed.IndexOf("key:Escape")));
				Assert.Contains("\"Charge_E_COIN\":\"i:777\"", run.Prefs);
				Assert.Contains("\"count\": 777", File.ReadAllText(saved));

				// Claimed today: no popup, nothing credited again.
				string later = run.Host(true, "--scene Home --seconds 3 2:screen");
				Assert.DoesNotContain("LoginReward(Clone)", later);
				// Still 777: the day's reward is not credited a second time.
				Assert.Contains("\"Charge_E_COIN\":\"i:777\"", run.Prefs);
			}
		}

		[Fact]
		public void LoginErrorShowsTheNetworkAlertOnce()
		{
			using (GameRun run = new GameRun())
			{
				// Settings writes what the servers reply with; with maintenance on, the log-in
				// comes back with retCode 1.
				run.Settings("{ \"resourceVersion\": \"1\", \"maintenance\": true }");
				string refused = run.Host(true, "--scene Home --seconds 3 2:screen");
				Assert.Contains("DoLogin retCode : 1", refused);
				// The network alert appears once, both for a refused log-in and, below, for
				// servers that don't answer.
				Assert.Equal(1, Count(refused, "Network error."));
				Assert.DoesNotContain("LoginReward(Clone)", refused);

				string down = run.Host(false, "--scene Home --seconds 3 2:screen");
				Assert.Equal(1, Count(down, "Network error."));
			}
		}

		[Fact]
		public void NewerInstallVersionAsksToUpdate()
		{
			using (GameRun run = new GameRun())
			{
				run.Settings("{ \"resourceVersion\": \"1\", \"installVersion\": 2, \"installUrl\": \"http://127.0.0.1/new.apk\" }");
				string update = run.Host(true, "--scene Home --seconds 4 2:screen 3:click:Alert(Clone)/Confirm");
				Assert.Contains("A new version is available.", update);
				// The dump lists no Close button, so the update alert can only be confirmed.
				Assert.DoesNotContain("    Close (button)", update);
				Assert.Contains("Opening the install URL http://127.0.0.1/new.apk", update);

				run.Settings("{ \"resourceVersion\": \"1\", \"installVersion\": 1 }");
				// An install version equal to the current one brings no prompt.
				Assert.DoesNotContain("A new version is available.", run.Host(true, "--scene Home --seconds 2"));
			}
		}
	}
}
