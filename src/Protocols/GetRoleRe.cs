/*
 * Reply with type code 2002: a short retcode followed by a byte array of role data, both read
 * whatever the code.
 */
namespace Protocols
{
	public class GetRoleRe : Protocol
	{
		public GetRoleRe(int type):base(type)
		{
		}
		
		public GetRoleRe():this(2002)
		{
		}
		
		public short retcode;
		public byte[] roleData;
		
		public override Util.BinaryOutputStream Serialize (Util.BinaryOutputStream output)
		{
			output.WriteShort (retcode);
			output.WriteBytes(roleData);
			return output;
		}
		
		public override Util.BinaryInputStream Deserialize (Util.BinaryInputStream input)
		{
			retcode = input.ReadShort ();
			roleData = input.ReadBytes();
			return input;
		}
	}
}
