using LitJson;
using UnityEngine;

/// <summary>
/// The game's texts, read from the string table Data/Strings in Resources.
/// </summary>
public class StringManager
{
	static StringManager _instance = null;

	public static StringManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new StringManager();
			}
			return _instance;
		}
	}

	public StringMapper stringMapper;

	StringManager()
	{
		TextAsset table = Resources.Load("Data/Strings", typeof(TextAsset)) as TextAsset;
		stringMapper = JsonMapper.ToObject<StringMapper>(table.text);
	}
}
