using System;
using System.Collections.Generic;

/// <summary>
/// A list of gifts given together, such as the days of the login-reward calendar or a gift bag of
/// the activities, which is alive from its begin to its end date (yyyy-MM-dd, both included).
/// </summary>
public class GiftBag
{
	public int id;
	public string name;
	public string begin;
	public string end;
	public List<Gift> list = new List<Gift>();

	public bool IsAlive()
	{
		string today = DateTime.Now.ToString("yyyy-MM-dd");
		return list.Count > 0 && string.CompareOrdinal(today, begin) >= 0 && string.CompareOrdinal(today, end) <= 0;
	}
}
