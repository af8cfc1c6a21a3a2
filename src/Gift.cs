using Protocols.Util;

/// <summary>
/// One gift: an item and how many of it (for a first-charge or charge gift, a percentage).
/// </summary>
public class Gift : ISerializable
{
	public int id;
	public int count;

	public int Count()
	{
		return count;
	}

	public BinaryOutputStream Serialize(BinaryOutputStream output)
	{
		output.WriteInt(id);
		output.WriteInt(count);
		return output;
	}

	public BinaryInputStream Deserialize(BinaryInputStream input)
	{
		id = input.ReadInt();
		count = input.ReadInt();
		return input;
	}
}
