using UnityEngine;

/// <summary>
/// The logged-in player: the login server's reply and the name on the rankings.
/// </summary>
public class User
{
	static User _instance = null;

	public static User Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new User();
			}
			return _instance;
		}
	}

	public Protocols.LoginRe userInfo;
	public string userName;

	/// <summary>
	/// True when logged in and today's (server time) login reward has not been claimed yet.
	/// </summary>
	public bool CheckLoginReward()
	{
		if (userInfo == null)
		{
			return false;
		}
		int today = (int)(userInfo.currentServerTime / (1000L * 60 * 60 * 24));
		return PlayerPrefs.GetInt("LoginLastDay", -1) != today;
	}
}
