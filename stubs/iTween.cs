// Stand-in for iTween (the tweening plug-in): the calls the game makes. As in iTween, a tween is an iTween component
// added to its target; it waits its "delay", runs over its "time" in Update (linear: the ease type is not applied),
// sets the end value, then sends "oncomplete" to "oncompletetarget" (or the target) with "oncompleteparams". Keys are
// case-insensitive. A looping tween restarts (loop) or turns back (pingPong) and never completes; punch and shake end
// at the start value; FadeTo changes only the alpha of the renderer's material colour (nothing is drawn).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch }
	public enum LoopType { none, loop, pingPong }

	public string type, method;
	public float time, delay;
	public LoopType loopType;
	public bool isRunning;
	public Hashtable tweenArguments;

	float elapsed;
	bool stopped, local;
	Vector3 from, to;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) h.Add(args[i], args[i + 1]);
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "move", "by"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, "rotate", "by"); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, "rotate", "add"); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, "punch", "scale"); }
	public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, args, "shake", "rotation"); }

	// as iTween does: set the "from" scale now and tween back to the scale the object had
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		args = Clean(args);
		Vector3 scale = target.transform.localScale;
		target.transform.localScale = Target(args, "scale", scale);
		args["scale"] = scale;
		Launch(target, args, "scale", "to");
	}

	public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }
	public static void FadeTo(GameObject target, Hashtable args)
	{
		args = Clean(args);
		if (args.Contains("amount")) args["a"] = args["amount"];
		if (args.Contains("alpha")) args["a"] = args["alpha"];
		if (!(args["includechildren"] is bool) || (bool)args["includechildren"])
			foreach (Transform child in target.transform)
			{
				Hashtable c = (Hashtable)args.Clone();
				c["ischild"] = true;
				FadeTo(child.gameObject, c);
			}
		Launch(target, args, "color", "to");
	}

	// the update calls move a part of the way each frame (iTween: all of it in about time * 0.05)
	public static void MoveUpdate(GameObject target, Hashtable args)
	{
		args = Clean(args);
		Transform t = target.transform;
		bool isLocal = Flag(args, "islocal");
		Vector3 v = isLocal ? t.localPosition : t.position;
		v = Toward(v, Target(args, "position", v), args.Contains("time") ? (float)args["time"] : 1f);
		if (isLocal) t.localPosition = v; else t.position = v;
	}
	public static void ScaleUpdate(GameObject target, Vector3 scale, float time)
	{
		target.transform.localScale = Toward(target.transform.localScale, scale, time);
	}
	static Vector3 Toward(Vector3 v, Vector3 target, float time)
	{
		return v + (target - v) * (time > 0 ? Math.Min(1f, Time.deltaTime / (time * 0.05f)) : 1f);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Dispose();
	}
	public static void Stop(GameObject target, bool includechildren)
	{
		Stop(target);
		if (includechildren) foreach (Transform child in target.transform) Stop(child.gameObject, true);
	}

	static Hashtable Clean(Hashtable args)
	{
		Hashtable a = new Hashtable(args.Count);
		foreach (DictionaryEntry e in args)
			a[e.Key.ToString().ToLower()] = e.Value is int || e.Value is double || e.Value is long ? Convert.ToSingle(e.Value) : e.Value;
		return a;
	}
	static bool Flag(Hashtable args, string key) { return args[key] is bool && (bool)args[key]; }
	static Vector3 Target(Hashtable args, string key, Vector3 v)
	{
		if (args[key] is Vector3) return (Vector3)args[key];
		if (args.Contains("x")) v.x = (float)args["x"];
		if (args.Contains("y")) v.y = (float)args["y"];
		if (args.Contains("z")) v.z = (float)args["z"];
		return v;
	}

	static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		args = Clean(args);
		iTween t = target.AddComponent<iTween>();
		t.type = type;
		t.method = method;
		t.tweenArguments = args;
		t.time = args.Contains("time") ? (float)args["time"] : 1f;
		t.delay = args.Contains("delay") ? (float)args["delay"] : 0f;
		object loop = args["looptype"];
		if (loop is LoopType) t.loopType = (LoopType)loop;
		else if (loop is string) t.loopType = (LoopType)Enum.Parse(typeof(LoopType), (string)loop, true);
	}

	void Update()
	{
		if (stopped) return;
		float dt = Flag(tweenArguments, "ignoretimescale") ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!isRunning)
		{
			if (delay > 0) { delay -= dt; if (delay > 0) return; }
			if (!Begin()) return;
		}
		elapsed += dt;
		float p = time > 0 ? elapsed / time : 1f;
		if (p < 1f) { Apply(p); return; }
		Apply(1f);
		elapsed = 0;
		if (loopType == LoopType.loop) { Apply(0f); return; }
		if (loopType == LoopType.pingPong) { Vector3 v = from; from = to; to = v; return; }
		Dispose();
		CallBack("oncomplete");
	}

	// iTween's conflict check: a running tween of the same kind is replaced, unless it has the same arguments
	bool Begin()
	{
		foreach (iTween t in GetComponents<iTween>())
		{
			if (t == this || !t.isRunning || t.type != type || t.method != method) continue;
			if (Same(t.tweenArguments, tweenArguments)) { Dispose(); return false; }
			t.Dispose();
			break;
		}
		isRunning = true;
		local = type == "move" || method == "to" ? Flag(tweenArguments, "islocal") : !"world".Equals(tweenArguments["space"] as string, StringComparison.OrdinalIgnoreCase);
		from = Get();
		if (type == "color") to = new Vector3(tweenArguments.Contains("a") ? (float)tweenArguments["a"] : from.x, 0, 0);
		else if (method == "to") to = Target(tweenArguments, type == "move" ? "position" : type == "scale" ? "scale" : "rotation", from);
		else
		{
			Vector3 amount = Target(tweenArguments, "amount", Vector3.zero);
			to = type == "punch" || type == "shake" ? amount : from + amount * (method == "by" && type == "rotate" ? 360f : 1f);
		}
		return true;
	}
	static bool Same(Hashtable a, Hashtable b)
	{
		if (a.Count != b.Count) return false;
		foreach (DictionaryEntry e in b) if (!a.Contains(e.Key) || !Equals(a[e.Key], e.Value)) return false;
		return true;
	}

	void Apply(float p)
	{
		if (type == "punch") Set(from + to * Punch(p));
		else if (type == "shake") Set(from + new Vector3(to.x * Shake(), to.y * Shake(), to.z * Shake()) * (1f - p));
		else Set(from + (to - from) * p);
	}
	static float Shake() { return UnityEngine.Random.Range(-1f, 1f); }
	static float Punch(float p)
	{
		return p <= 0 || p >= 1 ? 0 : (float)(Math.Pow(2, -10 * p) * Math.Sin(p * 2 * Math.PI / 0.3));
	}

	Vector3 Get()
	{
		Transform t = transform;
		if (type == "move") return local ? t.localPosition : t.position;
		if (type == "scale" || type == "punch") return t.localScale;
		if (type == "color") return new Vector3(renderer != null ? renderer.material.color.a : 1f, 0, 0);
		return local ? t.localEulerAngles : t.eulerAngles;
	}
	void Set(Vector3 v)
	{
		Transform t = transform;
		if (type == "move") { if (local) t.localPosition = v; else t.position = v; }
		else if (type == "scale" || type == "punch") t.localScale = v;
		else if (type == "color") { if (renderer != null) { Color c = renderer.material.color; c.a = v.x; renderer.material.color = c; } }
		else if (local) t.localEulerAngles = v;
		else t.eulerAngles = v;
	}

	void CallBack(string name)
	{
		if (!(tweenArguments[name] is string) || tweenArguments.Contains("ischild")) return;
		GameObject target = tweenArguments[name + "target"] as GameObject;
		if (target == null) target = gameObject;
		target.SendMessage((string)tweenArguments[name], tweenArguments[name + "params"], SendMessageOptions.DontRequireReceiver);
	}

	void Dispose()
	{
		stopped = true;
		isRunning = false;
		Destroy(this);
	}
}
