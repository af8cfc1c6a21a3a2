/*
 * Reply with type code 400: a short retcode, a long orderId and a one-byte status. All three
 * fields are read whatever the retcode.
 */
using UnityEngine;
using Protocols;
using Protocols.Util;

namespace Protocols
{
	public class CheckOrderRe : Protocol
	{
		public CheckOrderRe(int type):base(type)
		{

		}
		
		public CheckOrderRe():this(400)
		{

		}
		
		public short retcode;
		public long orderId;
		public byte status;
		
		public override Util.BinaryOutputStream Serialize (Util.BinaryOutputStream output)
		{	
			output.WriteShort (retcode);
			output.WriteLong(orderId);
			output.WriteByte(status);
			return output;
		}
		
		public override Util.BinaryInputStream Deserialize (Util.BinaryInputStream input)
		{
			retcode = input.ReadShort ();
			orderId = input.ReadLong();
			status = input.ReadByte();
			return input;
		}
	}
}
