/*
 * Game-server challenge with type code 1000: a long userId and then a string token. LoginManager
 * copies both from the login reply before sending.
 */
namespace Protocols
{
	public class Challenge : Protocol
	{
		public Challenge(int type):base(type)
		{
		}

		public Challenge():this(1000)
		{
		}

		public long userId;
		public string token;
		
		public override Util.BinaryOutputStream Serialize (Util.BinaryOutputStream output)
		{	
			output.WriteLong(userId);
			output.WriteString (token);
			return output;
		}
		
		public override Util.BinaryInputStream Deserialize (Util.BinaryInputStream input)
		{
			userId = input.ReadLong();
			token = input.ReadString ();
			return input;
		}
	}
}
