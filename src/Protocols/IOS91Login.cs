/*
 * Login request with type code 105 whose body is one device id string, written and read the same
 * way.
 */
namespace Protocols
{
	public class IOS91Login : Protocol
	{
		public string deviceId;
		
		public IOS91Login(int type):base(type)
		{

		}
		
		public IOS91Login():this(105)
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
