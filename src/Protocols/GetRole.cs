/*
 * Role request with type code 1002 whose body is one long userId.
 */
namespace Protocols
{
	public class GetRole : Protocol
	{
		public GetRole(int type):base(type)
		{
		}

		public GetRole():this(1002)
		{
		}

		public long userId;
		
		public override Util.BinaryOutputStream Serialize (Util.BinaryOutputStream output)
		{	
			output.WriteLong(userId);
			return output;
		}
		
		public override Util.BinaryInputStream Deserialize (Util.BinaryInputStream input)
		{
			userId = input.ReadLong ();
			return input;
		}
	}
}
