/*
 * Reply with type code 2001: a short retcode, then mode and userName only when the code is 0. On
 * any other code those two fields stay 0 and null.
 */
namespace Protocols
{
	public class SaveRoleRe : Protocol
	{
		public SaveRoleRe(int type):base(type)
		{

		}
		
		public SaveRoleRe():this(2001)
		{

		}
		
		public short  retcode;
		public byte   mode;
		public string userName;
		
		public override Util.BinaryOutputStream Serialize (Util.BinaryOutputStream output)
		{	
			output.WriteShort (retcode);
			output.WriteByte(mode);
			output.WriteString(userName);
			return output;
		}
		
		public override Util.BinaryInputStream Deserialize (Util.BinaryInputStream input)
		{
			retcode = input.ReadShort ();
			if(retcode == 0)
			{
				mode = input.ReadByte();
				userName = input.ReadString();
			}
			return input;
		}
	}
}
