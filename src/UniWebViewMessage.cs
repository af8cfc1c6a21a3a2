using System.Collections.Generic;
using UnityEngine;

public struct UniWebViewMessage
{
	public UniWebViewMessage(string rawMessage) : this()
	{
		this.rawMessage = rawMessage;
		string[] parts = rawMessage.Split(new string[] { "://" }, System.StringSplitOptions.None);
		if (parts.Length >= 2)
		{
			scheme = parts[0];
			string rest = string.Empty;
			for (int i = 1; i < parts.Length; i++)
			{
				// Later parts are rejoined with the separator, so a path that contains :// stays
				// whole.
				rest += (i > 1 ? "://" : string.Empty) + parts[i];
			}
			string[] pathAndQuery = rest.Split(new char[] { "?"[0] }, 2);
			path = pathAndQuery[0];
			args = new Dictionary<string, string>();
			if (pathAndQuery.Length > 1)
			{
				foreach (string pair in pathAndQuery[1].Split(new char[] { "&"[0] }))
				{
					string[] keyValue = pair.Split(new char[] { "="[0] }, 2);
					if (keyValue.Length > 1)
					{
						args[keyValue[0]] = WWW.UnEscapeURL(keyValue[1]);
					}
				}
			}
		}
		else
		{
			// On this branch scheme, path and args stay null.
			Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
		}
	}

	public string rawMessage { get; private set; }

	public string scheme { get; private set; }

	public string path { get; private set; }

	public Dictionary<string, string> args { get; private set; }
}
