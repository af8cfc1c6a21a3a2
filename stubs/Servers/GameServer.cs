// The stand-in for the game server's rankings and gift codes: names and scores are kept with the
// users, the codes come from codes.json in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using Protocols;
using Protocols.Util;

namespace Servers
{
	public class Code
	{
		public string code;
		public string end; // the last day it can be used, yyyy-MM-dd
		public List<Gift> gifts = new List<Gift>();
	}

	public partial class ServerStandIn
	{
		private const int NameLimit = 12;

		// The blank name (LoginManager.GetRole) asks for the user's name: 20 when it has none.
		// Otherwise the name and the mode's score are saved: 21 for a name another user has, 22 for an
		// empty or too long one.
		private Protocol SaveRole(BinaryInputStream input)
		{
			SaveRole role = new SaveRole();
			role.Deserialize(input);
			User user = FindUser(role.userId);
			if (user == null)
			{
				return new SaveRoleRe { retcode = 7 };
			}
			lock (users)
			{
				if (role.userName == " ")
				{
					return user.name == null ? new SaveRoleRe { retcode = 20 } : new SaveRoleRe { retcode = 0, mode = role.mode, userName = user.name };
				}
				string name = role.userName.Trim();
				if (name.Length == 0 || name.Length > NameLimit)
				{
					return new SaveRoleRe { retcode = 22 };
				}
				if (users.Exists(u => u != user && u.name == name))
				{
					return new SaveRoleRe { retcode = 21 };
				}
				user.name = name;
				user.os = role.os;
				user.scores[role.mode.ToString()] = role.score;
				SaveUsers();
				return new SaveRoleRe { retcode = 0, mode = role.mode, userName = name };
			}
		}

		// The top N of the mode by score, and the user's own rank (after the last when it has no score).
		private Protocol GetRank(BinaryInputStream input)
		{
			GetRank get = new GetRank();
			get.Deserialize(input);
			User user = FindUser(get.userId);
			if (user == null)
			{
				return new GetRankRe { retcode = 7 };
			}
			string mode = get.mode.ToString();
			lock (users)
			{
				List<Rank> ranks = users.Where(u => u.name != null && u.scores.ContainsKey(mode)).OrderByDescending(u => u.scores[mode])
					.Select((u, i) => new Rank { os = u.os, userName = u.name, score = u.scores[mode], rank = i + 1 }).ToList();
				Rank self = ranks.Find(r => r.userName == user.name) ?? new Rank { os = user.os, userName = user.name ?? "", rank = ranks.Count + 1 };
				return new GetRankRe { retcode = 0, mode = get.mode, selfRank = self, topRankList = ranks.Take(get.topN).ToList() };
			}
		}

		// A code gives its gifts once a user: 12 unknown, 13 already used, 14 past its end date; 7 for an
		// unknown user, 8 when no Challenge has checked the token of the user's last log-in.
		private Protocol ActivityCodeVerify(BinaryInputStream input)
		{
			ActivityCodeVerify verify = new ActivityCodeVerify();
			verify.Deserialize(input);
			User user = FindUser(verify.userId);
			if (user == null)
			{
				return new ActivityCodeVerifyRe { retcode = 7 };
			}
			lock (sessions)
			{
				string token;
				if (!sessions.TryGetValue(user.userId, out token) || token != user.token)
				{
					return new ActivityCodeVerifyRe { retcode = 8 };
				}
			}
			string file = Path.Combine(dataFolder, "codes.json");
			List<Code> codes = File.Exists(file) ? JsonMapper.ToObject<List<Code>>(File.ReadAllText(file)) : new List<Code>();
			Code code = codes.Find(c => c.code == verify.activityCode);
			lock (users)
			{
				if (code == null)
				{
					return new ActivityCodeVerifyRe { retcode = 12 };
				}
				if (user.usedCodes.Contains(code.code))
				{
					return new ActivityCodeVerifyRe { retcode = 13 };
				}
				if (string.CompareOrdinal(DateTime.Now.ToString("yyyy-MM-dd"), code.end) > 0)
				{
					return new ActivityCodeVerifyRe { retcode = 14 };
				}
				user.usedCodes.Add(code.code);
				SaveUsers();
				return new ActivityCodeVerifyRe { retcode = 0, listGift = code.gifts };
			}
		}
	}
}
