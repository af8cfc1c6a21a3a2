/*
 * Login request with type code 104 whose body is one device id string, written and read the same
 * way.
 */
namespace Protocols
{
	public class IOSLogin : Protocol
	{
		public string deviceId;
		
		public IOSLogin(int type):base(type)
		{
		}
		
		public IOSLogin():this(104)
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
