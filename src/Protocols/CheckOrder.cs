/*
 * Order status query with type code 301. Its body is two longs, userId then orderId, written and
 * read in that order.
 */
namespace Protocols
{
	public class CheckOrder : Protocol
	{
		public CheckOrder(int type):base(type)
		{

		}
		
		public CheckOrder():this(301)
		{

		}
		
		public long userId;
		public long orderId;
		
		public override Util.BinaryOutputStream Serialize (Util.BinaryOutputStream output)
		{	
			output.WriteLong(userId);
			output.WriteLong(orderId);
			return output;
		}
		
		public override Util.BinaryInputStream Deserialize (Util.BinaryInputStream input)
		{
			userId = input.ReadLong();
			orderId = input.ReadLong ();
			return input;
		}
	}
}
