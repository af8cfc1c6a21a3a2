/*
 * Order reply with type code 404: a short retcode then a long orderId, both read whatever the
 * code. It lives outside the Protocols namespace and reaches the base type through its using
 * directives.
 */
using UnityEngine;
using Protocols;
using Protocols.Util;

public class TBCreateOrderRe : Protocol
{
	public TBCreateOrderRe(int type):base(type)
	{
		
	}
	
	public TBCreateOrderRe():this(404)
	{
		
	}
	
	public short retcode;
	public long orderId;
	
	public override Protocols.Util.BinaryOutputStream Serialize (Protocols.Util.BinaryOutputStream output)
	{	
		output.WriteShort (retcode);
		output.WriteLong(orderId);
		return output;
	}
	
	public override Protocols.Util.BinaryInputStream Deserialize (Protocols.Util.BinaryInputStream input)
	{
		retcode = input.ReadShort ();
		orderId = input.ReadLong();
		return input;
	}
}
