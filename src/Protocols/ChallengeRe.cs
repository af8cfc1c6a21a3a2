/*
 * Reply with type code 2000 holding only a short retcode. LoginManager treats 0 as success and
 * passes any code to its challenge listeners.
 */
namespace Protocols
{
	public class ChallengeRe : Protocol
	{
		public ChallengeRe(int type):base(type)
		{
		}
		
		public ChallengeRe():this(2000)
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
