/*
 * Ranking messages. Rank is one leaderboard row, GetRank (type 1004) asks for rankings, and
 * GetRankRe (type 2004) returns the caller's own row plus a list of top rows. Rows are nested
 * through WriteObject/ReadObject and WriteList/ReadList, so Rank's field order is part of the
 * reply format.
 */
using System.Collections.Generic;

namespace Protocols
{
	/// <summary>
	/// One row: byte os, string userName, double score and int rank, in that order. It declares no
	/// type-code constructor of its own.
	/// </summary>
	public class Rank : Protocol
	{
		public byte os;
		public string userName;
		public double score;
		public int rank;
		
		public override Util.BinaryOutputStream Serialize (Util.BinaryOutputStream output)
		{	
			output.WriteByte (os);
			output.WriteString (userName);
			output.WriteDouble (score);
			output.WriteInt (rank);
			return output;
		}
		
		public override Util.BinaryInputStream Deserialize (Util.BinaryInputStream input)
		{
			os = input.ReadByte ();
			userName = input.ReadString ();
			score = input.ReadDouble ();
			rank = input.ReadInt ();
			return input;
		}
	}
	
	public class GetRank : Protocol
	{
		public GetRank(int type):base(type)
		{
		}
		
		public GetRank():this(1004)
		{
		}
		
		public byte mode;
		public long userId;
		/// <summary>
		/// Defaults to 20 rows when the caller does not set it, and is sent as an int after mode
		/// and userId.
		/// </summary>
		public int topN = 20;
		
		public override Util.BinaryOutputStream Serialize (Util.BinaryOutputStream output)
		{	
			output.WriteByte (mode);
			output.WriteLong(userId);
			output.WriteInt(topN);
			return output;
		}
		
		public override Util.BinaryInputStream Deserialize (Util.BinaryInputStream input)
		{
			mode = input.ReadByte ();
			userId = input.ReadLong ();
			topN = input.ReadInt();
			return input;
		}
	}
	
	public class GetRankRe : Protocol
	{
		public GetRankRe(int type):base(type)
		{
			// Starts at -1 so that an instance whose reply was never parsed reads as a failure and
			// not as code 0.
			retcode = -1;
		}
		
		public GetRankRe():this(2004)
		{
		}
		
		public short retcode { get; set; }
		public byte mode { get; set; }
		public Rank selfRank { get; set; }
		public List<Rank> topRankList { get; set; }
		
		public override Util.BinaryOutputStream Serialize (Util.BinaryOutputStream output)
		{
			output.WriteShort (retcode);
			output.WriteByte (mode);
			output.WriteObject<Rank>(selfRank);
			output.WriteList<Rank>(topRankList);
			return output;
		}
		
		public override Util.BinaryInputStream Deserialize (Util.BinaryInputStream input)
		{
			retcode = input.ReadShort ();
			// mode, selfRank and topRankList are read only on code 0. Otherwise they keep their
			// defaults of 0 and null.
			if (retcode == 0)
			{
				mode = input.ReadByte ();
				selfRank = input.ReadObject<Rank>();
				topRankList = input.ReadList<Rank>();
			}
			return input;
		}
		
	}
}
