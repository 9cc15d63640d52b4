// Replacement for iTween's MoveTo and Hash: a component added to the target moves it each frame to
// the position over the time with the named easing (after the delay), then sends onComplete to
// the target's GameObject by name and removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Vector3 from;
	Vector3 to;
	float time;
	float delay;
	string easeType;
	string onComplete;
	float elapsed;
	bool started;

	/// <summary>
	/// Pairs of name and value: Hash("position", p, "time", 1f) has the keys position and time.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	/// <summary>
	/// Reads position, time, delay, easeType and onComplete.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.to = (Vector3) args["position"];
		tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		tween.easeType = args.ContainsKey("easeType") ? (string) args["easeType"] : "easeOutExpo";
		tween.onComplete = args.ContainsKey("onComplete") ? (string) args["onComplete"] : null;
	}

	void Update()
	{
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			return;
		}
		if (!started)
		{
			started = true;
			from = transform.position;
		}

		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		transform.position = from + (to - from) * ease(t);

		if (t >= 1f)
		{
			Destroy(this);
			if (onComplete != null)
			{
				gameObject.SendMessage(onComplete);
			}
		}
	}

	/// <summary>
	/// Progress along the way at time t (0 to 1) for the easing; unknown names move linearly.
	/// </summary>
	float ease(float t)
	{
		switch (easeType)
		{
			case "easeInOutQuad":
				return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case "easeInBack":
				const float s = 1.70158f;
				return t * t * ((s + 1f) * t - s);
			case "easeOutExpo":
				return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			default:
				return t;
		}
	}
}
