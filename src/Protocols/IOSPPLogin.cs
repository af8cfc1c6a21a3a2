/*
 * Login request with type code 101 that sends a device id and then a token, both strings.
 * Serialize and Deserialize must keep that order.
 */
namespace Protocols
{
	public class IOSPPLogin : Protocol
	{
		public string deviceId;
		public string token;
		
		public IOSPPLogin(int type):base(type)
		{

		}
		
		public IOSPPLogin():this(101)
		{

		}
		
		public override Util.BinaryOutputStream Serialize (Util.BinaryOutputStream output)
		{	
			output.WriteString(deviceId);
			output.WriteString(token);
			return output;
		}
		
		public override Util.BinaryInputStream Deserialize (Util.BinaryInputStream input)
		{
			deviceId = input.ReadString();
			token = input.ReadString();
			return input;
		}
	}
}
