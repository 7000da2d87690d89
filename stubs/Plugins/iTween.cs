// Replacement for the outside iTween script the game uses (stubs/Plugins): MoveTo, ScaleTo,
// ValueTo and Stop with the keys the scripts pass. Each tween is an iTween component on the
// tweened object that runs over time and sends its callbacks by message to their target, by
// default the tweened object.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInOutQuad,
		easeInBack,
		easeOutExpo
	}

	enum Kind
	{
		move,
		scale,
		value
	}

	Kind kind;
	Hashtable args;
	Vector3 from;
	Vector3 to;
	bool islocal;
	bool ignoreTimeScale;
	float time = 1f;
	float delay;
	EaseType easeType = EaseType.easeOutExpo;
	bool pingPong;
	float elapsed;
	bool running;
	bool stopped;
	float lastRealTime;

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
		Launch(target, Kind.move, args);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.scale, args);
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.value, args);
	}

	/// <summary>
	/// Ends every tween on the object, without their callbacks.
	/// </summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.stopped = true;
			Destroy(tween);
		}
	}

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.islocal = args.Contains("islocal") && (bool)args["islocal"];
		tween.ignoreTimeScale = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
		tween.time = args.Contains("time") ? ToFloat(args["time"]) : 1f;
		tween.delay = args.Contains("delay") ? ToFloat(args["delay"]) : 0f;
		if (args.Contains("easetype"))
		{
			tween.easeType = (EaseType)args["easetype"];
		}
		tween.pingPong = args.Contains("looptype") && args["looptype"].ToString() == "pingpong";
		tween.lastRealTime = Time.realtimeSinceStartup;
	}

	static float ToFloat(object value)
	{
		return System.Convert.ToSingle(value);
	}

	Vector3 Current()
	{
		if (kind == Kind.scale)
		{
			return transform.localScale;
		}
		return islocal ? transform.localPosition : transform.position;
	}

	/// <summary>
	/// The end point: the whole vector where given, else the current one with the axes given.
	/// </summary>
	Vector3 Target(Vector3 current)
	{
		string key = kind == Kind.scale ? "scale" : "position";
		if (args.Contains(key))
		{
			return (Vector3)args[key];
		}
		Vector3 target = current;
		if (args.Contains("x")) target.x = ToFloat(args["x"]);
		if (args.Contains("y")) target.y = ToFloat(args["y"]);
		if (args.Contains("z")) target.z = ToFloat(args["z"]);
		return target;
	}

	void Begin()
	{
		running = true;
		if (kind == Kind.value)
		{
			from = new Vector3(ToFloat(args["from"]), 0f, 0f);
			to = new Vector3(ToFloat(args["to"]), 0f, 0f);
		}
		else
		{
			from = Current();
			to = Target(from);
		}
		Callback("onstart", null);
	}

	void Update()
	{
		if (stopped)
		{
			return;
		}
		float dt = ignoreTimeScale ? Time.realtimeSinceStartup - lastRealTime : Time.deltaTime;
		lastRealTime = Time.realtimeSinceStartup;
		elapsed += dt;
		if (elapsed < delay)
		{
			return;
		}
		if (!running)
		{
			Begin();
		}
		float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		Apply(Ease(t));
		if (t < 1f)
		{
			return;
		}
		if (pingPong)
		{
			Vector3 swap = from;
			from = to;
			to = swap;
			elapsed = delay;
			return;
		}
		stopped = true;
		Destroy(this);
		Callback("oncomplete", null);
	}

	void Apply(float t)
	{
		Vector3 value = Vector3.LerpUnclamped(from, to, t);
		switch (kind)
		{
			case Kind.move:
				if (islocal)
				{
					transform.localPosition = value;
				}
				else
				{
					transform.position = value;
				}
				break;
			case Kind.scale:
				transform.localScale = value;
				break;
			case Kind.value:
				Callback("onupdate", value.x);
				break;
		}
	}

	/// <summary>
	/// Sends the method named under the key to its target (key + "target"), by default this
	/// object, with the given value.
	/// </summary>
	void Callback(string key, object value)
	{
		string method = args[key] as string;
		if (string.IsNullOrEmpty(method))
		{
			return;
		}
		GameObject target = args.Contains(key + "target") ? (GameObject)args[key + "target"] : gameObject;
		if (value == null)
		{
			target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	float Ease(float t)
	{
		switch (easeType)
		{
			case EaseType.linear:
				return t;
			case EaseType.easeInOutQuad:
				return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			case EaseType.easeInBack:
				return t * t * (2.70158f * t - 1.70158f);
			default:
				return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		}
	}
}
