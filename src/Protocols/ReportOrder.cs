/*
 * Order report with type code 302 and the same body as CreateOrder: long userId, int commodityId,
 * float totalFee and int platform. On the wire, the two messages differ only in their type code.
 */
namespace Protocols
{
	//302
	public class ReportOrder : Protocol
	{
		public ReportOrder(int type):base(type)
		{

		}
		public ReportOrder():this(302)
		{

		}
		
		public long  userId;
		public int commodityId { get; set; }
		public float  totalFee { get; set; }
		public int platform { get; set; }
		
		public override Util.BinaryOutputStream Serialize (Util.BinaryOutputStream output)
		{	
			output.WriteLong (userId);
			output.WriteInt (commodityId);
			output.WriteFloat (totalFee);
			output.WriteInt (platform);
			return output;
		}
		
		public override Util.BinaryInputStream Deserialize (Util.BinaryInputStream input)
		{
			userId = input.ReadLong ();
			commodityId = input.ReadInt ();
			totalFee = input.ReadFloat ();
			platform = input.ReadInt ();
			return input;
		}
	}
}
