/// <summary>
/// Login request with default type code 106. Its body is three strings, deviceId, token and
/// tbUserId, which Serialize writes and Deserialize reads in that same order. It sits outside the
/// Protocols namespace, so it names the base and stream types in full.
/// </summary>
public class IOSTBLogin : Protocols.Protocol
{
	public string deviceId;
	public string token;
	public string tbUserId;
	
	public IOSTBLogin(int type):base(type)
	{
		
	}
	
	public IOSTBLogin():this(106)
	{
		
	}
	
	public override Protocols.Util.BinaryOutputStream Serialize (Protocols.Util.BinaryOutputStream output)
	{	
		output.WriteString(deviceId);
		output.WriteString(token);
		output.WriteString(tbUserId);
		return output;
	}
	
	public override Protocols.Util.BinaryInputStream Deserialize (Protocols.Util.BinaryInputStream input)
	{
		deviceId = input.ReadString();
		token = input.ReadString();
		tbUserId = input.ReadString();
		return input;
	}
}
