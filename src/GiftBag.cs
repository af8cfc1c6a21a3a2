using System.Collections.Generic;

/// <summary>
/// A list of gifts given together, such as the days of the login-reward calendar.
/// </summary>
public class GiftBag
{
	public List<Gift> list = new List<Gift>();
}
