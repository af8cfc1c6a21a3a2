/*
 * Request with type code 1003 carrying a long userId and then a string activityCode. Serialize and
 * Deserialize follow this single order.
 */
namespace Protocols
{
	public class ActivityCodeVerify : Protocol
	{
		public ActivityCodeVerify(int type):base(type)
		{
		}

		public ActivityCodeVerify():this(1003)
		{
		}

		public long userId {
			get;
			set;
		}
		public string activityCode {
			get;
			set;
		}

		public override Util.BinaryOutputStream Serialize (Util.BinaryOutputStream output)
		{	
			output.WriteLong(userId);
			output.WriteString (activityCode);
			return output;
		}
		
		public override Util.BinaryInputStream Deserialize (Util.BinaryInputStream input)
		{
			userId = input.ReadLong ();
			activityCode = input.ReadString ();
			return input;
		}
	}
}
