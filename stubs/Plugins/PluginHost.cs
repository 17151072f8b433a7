// Part of the plug-in stand-ins: a hidden object that lets them finish work on a later frame, as the
// real plug-ins do through their own objects.
using System;
using System.Collections;
using UnityEngine;

internal sealed class PluginHost : MonoBehaviour
{
	static PluginHost host;

	internal static void Run(IEnumerator routine) {
		if (host == null) {
			GameObject go = new GameObject("PluginHost");
			DontDestroyOnLoad(go);
			host = go.AddComponent<PluginHost>();
		}
		host.StartCoroutine(routine);
	}

	internal static void NextFrame(Action action) { Run(After(action)); }

	static IEnumerator After(Action action) {
		yield return null;
		action();
	}
}
