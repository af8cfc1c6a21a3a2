// Stand-in for NGUI 3: a callback, either a method given in code or a target and method name set in
// a prefab.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string method;
	[NonSerialized]
	Callback callback;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		callback = call;
	}

	public bool Execute()
	{
		if (callback != null)
		{
			callback();
			return true;
		}
		if (target != null && !string.IsNullOrEmpty(method))
		{
			PlayerLoop.Call(target, method, null);
			return true;
		}
		return false;
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate del in list.ToArray())
		{
			del.Execute();
		}
	}
}
