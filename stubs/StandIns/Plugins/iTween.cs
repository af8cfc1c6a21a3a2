// Stand-in for the iTween plug-in: each tween is an iTween component on the object it moves, run in
// its Update over scaled game time. MoveTo, RotateBy and FadeTo with the keys the scripts pass; a new
// tween of the same kind replaces a running one on the object; oncomplete is sent as a message when a
// tween (or each loop of it) ends. FadeTo fades the material colour of the renderers of the object and
// its children.
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInExpo,
		easeOutExpo
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong
	}

	string kind;
	Hashtable args;
	float time = 1;
	EaseType easeType = EaseType.easeOutExpo;
	LoopType loopType = LoopType.none;
	bool begun;
	bool reverse;
	bool paused;
	float runningTime;
	Vector3 from;
	Vector3 to;
	float alphaFrom;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, "move", args);
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, "rotate", args);
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		Launch(target, "fade", args);
	}

	public static void Pause(GameObject target)
	{
		foreach (iTween tween in Tweens(target))
		{
			tween.paused = true;
		}
	}

	public static void Resume(GameObject target)
	{
		foreach (iTween tween in Tweens(target))
		{
			tween.paused = false;
		}
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in Tweens(target))
		{
			tween.Dispose();
		}
	}

	static iTween[] Tweens(GameObject target)
	{
		return target.GetComponentsInChildren<iTween>(true).Where(t => t.gameObject == target && t.enabled).ToArray();
	}

	static void Launch(GameObject target, string kind, Hashtable args)
	{
		foreach (iTween running in Tweens(target).Where(t => t.kind == kind))
		{
			running.Dispose();
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		if (args.Contains("time"))
		{
			tween.time = System.Convert.ToSingle(args["time"]);
		}
		if (args.Contains("easetype"))
		{
			tween.easeType = (EaseType)args["easetype"];
		}
		if (args.Contains("looptype"))
		{
			tween.loopType = (LoopType)args["looptype"];
		}
	}

	void Dispose()
	{
		enabled = false;
		Destroy(this);
	}

	/// <summary>Takes the start values when the tween first runs, as the plug-in does.</summary>
	void Begin()
	{
		begun = true;
		if (kind == "move")
		{
			from = transform.position;
			to = args.Contains("position") ? (Vector3)args["position"] : from;
			to = new Vector3(Axis("x", to.x), Axis("y", to.y), Axis("z", to.z));
		}
		else if (kind == "rotate")
		{
			from = transform.eulerAngles;
			to = from + new Vector3(Axis("x", 0), Axis("y", 0), Axis("z", 0)) * 360;
		}
		else
		{
			Renderer first = GetComponentsInChildren<Renderer>().FirstOrDefault();
			alphaFrom = first == null ? 1 : first.material.color.a;
		}
	}

	float Axis(string key, float value)
	{
		return args.Contains(key) ? System.Convert.ToSingle(args[key]) : value;
	}

	void Update()
	{
		if (kind == null)
		{
			// A copy made by Instantiate: the plug-in's tween state is not serialized.
			Dispose();
			return;
		}
		if (paused)
		{
			return;
		}
		if (!begun)
		{
			Begin();
		}
		runningTime += Time.deltaTime;
		if (time > 0 && runningTime < time)
		{
			Apply(reverse ? 1 - runningTime / time : runningTime / time);
			return;
		}
		Apply(reverse ? 0 : 1);
		if (loopType == LoopType.none)
		{
			Dispose();
		}
		else
		{
			runningTime = time > 0 ? runningTime - time : 0;
			reverse = loopType == LoopType.pingPong && !reverse;
		}
		GameObject target = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
		if (args.Contains("oncomplete") && target != null)
		{
			target.SendMessage((string)args["oncomplete"], args["oncompleteparams"]);
		}
	}

	void Apply(float percentage)
	{
		float t = Ease(percentage);
		if (kind == "move")
		{
			transform.position = from + (to - from) * t;
		}
		else if (kind == "rotate")
		{
			transform.eulerAngles = from + (to - from) * t;
		}
		else
		{
			foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
			{
				Color color = renderer.material.color;
				renderer.material.color = new Color(color.r, color.g, color.b, alphaFrom + (Axis("alpha", alphaFrom) - alphaFrom) * t);
			}
		}
	}

	float Ease(float value)
	{
		switch (easeType)
		{
		case EaseType.easeInExpo:
			return (float)System.Math.Pow(2, 10 * (value - 1));
		case EaseType.easeOutExpo:
			return 1 - (float)System.Math.Pow(2, -10 * value);
		default:
			return value;
		}
	}
}
