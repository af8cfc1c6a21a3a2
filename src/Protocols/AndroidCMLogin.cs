/*
 * Login request with type code 102 whose whole body is one device id string, written and read the
 * same way.
 */
namespace Protocols
{
	public class AndroidCMLogin : Protocol
	{
		public string deviceId;
		
		public AndroidCMLogin(int type):base(type)
		{
		}
		
		public AndroidCMLogin():this(102)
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
