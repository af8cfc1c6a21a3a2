// The stand-in for the game's servers: the log-in server and the game server. A request's body is a
// big-endian int message type then the message; the answer is the reply's type then the reply.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using Protocols;
using Protocols.Util;

namespace Servers
{
	// One handler per message type: it reads the message and returns the reply.
	public class Handlers : Dictionary<int, Func<BinaryInputStream, Protocol>>
	{
	}

	public class User
	{
		public string deviceId;
		public long userId;
		public string token;
		// The name on the rankings, the os it was saved from, the score of each mode ("1" single,
		// "2" two players) and the gift codes redeemed.
		public string name;
		public byte os;
		public Dictionary<string, double> scores = new Dictionary<string, double>();
		public List<string> usedCodes = new List<string>();
	}

	public class Settings
	{
		public string resourceVersion = "1";
		public int installVersion = 1;
		public string installUrl = "";
		public bool maintenance;
	}

	public partial class ServerStandIn
	{
		private Handlers loginHandlers = new Handlers();
		private Handlers gameHandlers = new Handlers();
		private List<User> users = new List<User>();
		// The token a Challenge has checked last, by user id.
		private Dictionary<long, string> sessions = new Dictionary<long, string>();

		private ServerStandIn()
		{
			for (int type = 100; type <= 106; type++)
			{
				loginHandlers[type] = Login;
			}
			gameHandlers[1000] = Challenge;
			gameHandlers[1001] = SaveRole;
			gameHandlers[1003] = ActivityCodeVerify;
			gameHandlers[1004] = GetRank;
		}

		private Response Message(Request request, Handlers handlers)
		{
			Protocol reply;
			try
			{
				BinaryInputStream input = new BinaryInputStream(request.body);
				Func<BinaryInputStream, Protocol> handler;
				if (!handlers.TryGetValue(input.ReadInt(), out handler))
				{
					return Response.NotFound;
				}
				reply = handler(input);
			}
			catch (EndOfStreamException)
			{
				return new Response(400, "text/plain", null);
			}
			BinaryOutputStream output = new BinaryOutputStream();
			output.WriteInt(reply.type);
			reply.Serialize(output);
			return new Response(200, "application/octet-stream", output.ToBytes());
		}

		private Protocol Login(BinaryInputStream input)
		{
			DefaultLogin login = new DefaultLogin();
			login.Deserialize(input);
			Settings settings = ReadSettings();
			if (settings.maintenance)
			{
				return new LoginRe { retcode = 1 };
			}
			User user = FindUser(login.deviceId);
			lock (users)
			{
				// Each log-in has a token of its own.
				user.token = Guid.NewGuid().ToString("N");
				SaveUsers();
			}
			string self = "http://127.0.0.1:" + Port;
			LoginRe re = new LoginRe { retcode = 0, userId = user.userId, token = user.token, saveRolePeriod = 60, enableGameServer = 1 };
			re.gameserver = self + "/gameserver/";
			re.payserver = self + "/payserver/";
			re.adsUrl = re.activityUrl = self + "/operate/announcement.html";
			re.currentServerTime = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
			re.resourceUrl = self + "/resource/?version=";
			re.resourceVersion = settings.resourceVersion;
			re.installUrl = settings.installUrl;
			re.installVersion = settings.installVersion;
			return re;
		}

		private Protocol Challenge(BinaryInputStream input)
		{
			Challenge challenge = new Challenge();
			challenge.Deserialize(input);
			User user = FindUser(challenge.userId);
			if (user == null || user.token != challenge.token)
			{
				return new ChallengeRe { retcode = 1 };
			}
			lock (sessions)
			{
				sessions[user.userId] = user.token;
			}
			return new ChallengeRe { retcode = 0 };
		}

		private Settings ReadSettings()
		{
			string file = Path.Combine(dataFolder, "servers.json");
			return File.Exists(file) ? JsonMapper.ToObject<Settings>(File.ReadAllText(file)) : new Settings();
		}

		// The user of a device id, made (and saved) at its first log-in.
		private User FindUser(string deviceId)
		{
			lock (users)
			{
				User user = users.Find(u => u.deviceId == deviceId);
				if (user == null)
				{
					user = new User { deviceId = deviceId, userId = users.Count + 1 };
					users.Add(user);
					SaveUsers();
				}
				return user;
			}
		}

		private User FindUser(long userId)
		{
			lock (users)
			{
				return users.Find(u => u.userId == userId);
			}
		}

		private void LoadUsers()
		{
			string file = Path.Combine(dataFolder, "users.json");
			if (File.Exists(file))
			{
				users = JsonMapper.ToObject<List<User>>(File.ReadAllText(file));
			}
		}

		// Call with the users locked.
		private void SaveUsers()
		{
			JsonWriter writer = new JsonWriter();
			writer.PrettyPrint = true;
			JsonMapper.ToJson(users, writer);
			File.WriteAllText(Path.Combine(dataFolder, "users.json"), writer.ToString());
		}
	}
}
