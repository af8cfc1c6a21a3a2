/*
 * Login request with default type code 100 whose body is one device id string. LoginManager builds
 * it with code 103 instead.
 */
namespace Protocols
{
	public class DefaultLogin : Protocol
	{
		public string deviceId;
		
		public DefaultLogin(int type):base(type)
		{
		}
		
		public DefaultLogin():this(100)
		{
		}
		
		public override Util.BinaryOutputStream Serialize (Util.BinaryOutputStream output)
		{	
			output.WriteString(deviceId);
			return output;
		}
		
		public override Util.BinaryInputStream Deserialize (Util.BinaryInputStream input)
		{
			deviceId = input.ReadString();
			return input;
		}
	}
}
