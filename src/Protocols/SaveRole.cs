/*
 * Role message with type code 1001, used both to save and to fetch depending on mode. The body is
 * byte mode, byte os, long userId, string userName and double score. LoginManager fetches with
 * mode 1 and os 2.
 */
namespace Protocols
{
	public class SaveRole : Protocol
	{
		public SaveRole(int type):base(type)
		{
		}
		
		public SaveRole():this(1001)
		{
		}
		
		public byte  mode;		// 0->save; 1->get
		public byte  os;
		public long  userId;
		public string userName;
		public double score;
		
		public override Util.BinaryOutputStream Serialize (Util.BinaryOutputStream output)
		{	
			output.WriteByte(mode);
			output.WriteByte(os);
			output.WriteLong(userId);
			output.WriteString (userName);
			output.WriteDouble (score);
			return output;
		}
		
		public override Util.BinaryInputStream Deserialize (Util.BinaryInputStream input)
		{
			mode = input.ReadByte ();
			os = input.ReadByte();
			userId = input.ReadLong ();
			userName = input.ReadString ();
			score = input.ReadDouble();
			return input;
		}
	}
}
