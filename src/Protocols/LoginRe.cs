/*
 * Login reply with type code 200, which LoginManager parses after checking the reply's type
 * header. The body is fourteen fields in a fixed order, from retcode through installVersion, and
 * Serialize and Deserialize walk them in the same sequence. A field added on one side must go to
 * the same place on the other.
 */
namespace Protocols
{
	public class LoginRe : Protocol
	{
		/// <summary>
		///     <param name="retcode">,0-成功，非0失,-1 init </param>
		/// </summary>
		public LoginRe(int type):base(type)
		{
			// Starting at -1 keeps an unparsed reply distinct from success, which is 0.
			retcode = -1;
		}
		
		public LoginRe():this(200)
		{
		}
		
		public short retcode { get; set; }
		public long userId  { get; set; }
		public string token { get; set; }
		public string gameserver { get; set; }
		public string payserver  { get; set; }
		public int saveRolePeriod { get; set; }
		public byte enableGameServer { get; set; }
		public string adsUrl {get;set;}
		public string activityUrl {get;set;}
		public long currentServerTime {get;set;}
		
		// resource
		public string resourceUrl;
		public string resourceVersion;
		public string installUrl;
		public int installVersion;
		
		public override Util.BinaryOutputStream Serialize (Util.BinaryOutputStream output)
		{
			output.WriteShort (retcode);
			output.WriteLong(userId);
			output.WriteString(token);
			output.WriteString(gameserver);
			output.WriteString(payserver);
			output.WriteInt(saveRolePeriod);
			output.WriteByte(enableGameServer);
			output.WriteString(adsUrl);
			output.WriteString(activityUrl);
			output.WriteLong(currentServerTime);
			
			output.WriteString(resourceUrl);
			output.WriteString(resourceVersion);
			output.WriteString(installUrl);
			output.WriteInt(installVersion);
			return output;
		}
		
		public override Util.BinaryInputStream Deserialize (Util.BinaryInputStream input)
		{
			// Unlike GetRankRe and SaveRoleRe, every field here is read even when retcode is
			// nonzero, so parsing expects the full body even with a failing code.
			retcode = input.ReadShort ();
			userId = input.ReadLong();
			token = input.ReadString();
			gameserver = input.ReadString();
			payserver = input.ReadString();
			saveRolePeriod = input.ReadInt();
			enableGameServer = input.ReadByte();
			adsUrl = input.ReadString();
			activityUrl = input.ReadString();
			currentServerTime = input.ReadLong();
			
			resourceUrl = input.ReadString();
			resourceVersion = input.ReadString();
			installUrl = input.ReadString();
			installVersion = input.ReadInt();
			return input;
		}
	}
}
