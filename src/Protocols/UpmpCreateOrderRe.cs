/*
 * Order reply with type code 405 holding a short retcode, a long orderId and a string tn. All
 * three are read in that order regardless of the code.
 */
using UnityEngine;
using Protocols;
using Protocols.Util;

namespace Protocols
{
	public class UpmpCreateOrderRe : Protocol
	{
		public UpmpCreateOrderRe(int type):base(type)
		{
			
		}
		
		//405
		public UpmpCreateOrderRe():this(405)
		{
			
		}
		
		public short retcode;
		public long orderId;
		public string tn;
		
		public override Util.BinaryOutputStream Serialize (Util.BinaryOutputStream output)
		{	
			output.WriteShort (retcode);
			output.WriteLong(orderId);
			output.WriteString(tn);
			return output;
		}
		
		public override Util.BinaryInputStream Deserialize (Util.BinaryInputStream input)
		{
			retcode = input.ReadShort ();
			orderId = input.ReadLong();
			tn = input.ReadString();
			return input;
		}
	}
}
