/*
 * Reply with type code 401 whose body is just a short retcode.
 */
namespace Protocols
{
	public class ReportOrderRe : Protocol
	{
		public ReportOrderRe(int type):base(type)
		{

		}
		
		public ReportOrderRe():this(401)
		{

		}
		
		public short retcode;
		
		public override Util.BinaryOutputStream Serialize (Util.BinaryOutputStream output)
		{	
			output.WriteShort (retcode);
			return output;
		}
		
		public override Util.BinaryInputStream Deserialize (Util.BinaryInputStream input)
		{
			retcode = input.ReadShort ();
			return input;
		}
	}
}
