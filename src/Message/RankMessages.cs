namespace Message
{
	/// <summary>
	/// The rank cell controllers import this namespace; none of them uses a type of it yet.
	/// </summary>
	static class RankMessages
	{
	}
}
