// Stand-in for the iTween plug-in: RotateBy turns an object about its own axes by the given
// fractions of a full turn over "time" seconds (scaled time), loops on "loopType" loop, and sends
// "oncomplete" to the object when done. One rotation tween runs per object; a new one replaces it.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum LoopType { none, loop, pingPong }
	public enum EaseType { linear }

	Vector3 amount;
	float time, elapsed;
	bool loop;
	string oncomplete;

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	static float Number(Hashtable args, string key, float fallback) {
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	public static void RotateBy(GameObject target, Hashtable args) {
		foreach (iTween running in target.GetComponents<iTween>()) Destroy(running);
		iTween tween = target.AddComponent<iTween>();
		tween.amount = new Vector3(Number(args, "x", 0), Number(args, "y", 0), Number(args, "z", 0)) * 360f;
		tween.time = Number(args, "time", 1f);
		tween.loop = args.ContainsKey("loopType") && args["loopType"].ToString() == "loop";
		tween.oncomplete = args["oncomplete"] as string;
	}

	void Update() {
		float step = Math.Min(Time.deltaTime, time - elapsed);
		elapsed += step;
		transform.Rotate(amount * (step / time), Space.Self);
		if (elapsed < time) return;
		if (loop) {
			elapsed = 0;
			return;
		}
		Destroy(this);
		if (oncomplete != null) gameObject.SendMessage(oncomplete);
	}
}
