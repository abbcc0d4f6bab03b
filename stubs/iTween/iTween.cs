// Stand-in for the iTween tweening plug-in: MoveTo moves an object's y over scaled time.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Only y is tweened in this stub; iTween's MoveTo also takes x, z, position, delay and completion
/// callbacks.
/// </summary>
public class iTween : MonoBehaviour
{
	float from, to, duration, elapsed;
	bool linear;

	public static void Stop(GameObject target)
	{
		iTween t;
		while ((t = target.GetComponent<iTween>()) != null) Destroy(t);
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.from = target.transform.position.y;
		t.to = Convert.ToSingle(args["y"]);
		t.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		t.linear = (args["easetype"] as string) == "linear";
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float k = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1f;
		// Any ease type but linear gets a quadratic ease-out here, while iTween has many curves
		// and defaults to easeOutExpo.
		if (!linear) k = 1 - (1 - k) * (1 - k);
		Vector3 p = transform.position;
		p.y = from + (to - from) * k;
		transform.position = p;
		if (elapsed >= duration) Destroy(this);
	}
}
