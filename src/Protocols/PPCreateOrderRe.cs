/*
 * Order reply with type code 403: a short retcode then a long orderId, both read whatever the
 * code.
 */
namespace Protocols
{
	public class PPCreateOrderRe : Protocol
	{
		public PPCreateOrderRe(int type):base(type)
		{

		}
		
		public PPCreateOrderRe():this(403)
		{

		}
		
		public short retcode;
		public long orderId;
		
		public override Util.BinaryOutputStream Serialize (Util.BinaryOutputStream output)
		{	
			output.WriteShort (retcode);
			output.WriteLong(orderId);
			return output;
		}
		
		public override Util.BinaryInputStream Deserialize (Util.BinaryInputStream input)
		{
			retcode = input.ReadShort ();
			orderId = input.ReadLong();
			return input;
		}
	}
}
