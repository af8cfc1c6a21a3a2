/*
 * Reply with type code 2003: a short retcode, followed by a Gift list that is present only when
 * the code is 0.
 */
using System.Collections.Generic;

namespace Protocols
{
	public class ActivityCodeVerifyRe : Protocol
	{
		/// <summary>
		/// Stays null after Deserialize when retcode is nonzero, because the list is then not read.
		/// Serialize writes it whatever the code.
		/// </summary>
		public List<Gift> listGift;

		public ActivityCodeVerifyRe(int type):base(type)
		{
		}
		
		public ActivityCodeVerifyRe():this(2003)
		{
			
		}
		
		public short retcode {
			get;
			set;
		}
		
		public override Util.BinaryOutputStream Serialize (Util.BinaryOutputStream output)
		{
			output.WriteShort (retcode);
			output.WriteList<Gift>(listGift);
			return output;
		}
		
		public override Util.BinaryInputStream Deserialize (Util.BinaryInputStream input)
		{
			retcode = input.ReadShort ();
			if (retcode == 0)
			{
				listGift = input.ReadList<Gift>();
			}
			return input;
		}
	}
}
