namespace Protocols.Util
{
	/// <summary>
	/// A message, or a part of one, that writes itself to the wire and reads itself back.
	/// </summary>
	public interface ISerializable
	{
		BinaryOutputStream Serialize(BinaryOutputStream output);
		BinaryInputStream Deserialize(BinaryInputStream input);
	}
}
