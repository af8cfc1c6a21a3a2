/*
 * Login request with type code 103, the same code LoginManager gives its DefaultLogin. Its body is
 * one device id string.
 */
namespace Protocols
{
	public class AndroidMMLogin : Protocol
	{
		public string deviceId;
		
		public AndroidMMLogin(int type):base(type)
		{
		}
		
		public AndroidMMLogin():this(103)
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
