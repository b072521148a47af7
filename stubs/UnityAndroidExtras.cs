// Stand-in for the Unity Android Extras plug-in (a Java library and its C# face), which no registry serves;
// written from AndroidExtras's calls. It stands in for the phone's screen: a toast or an alert is written to
// the log, and Answer (the host's or a test's call) answers the open alert with one of its buttons.
using System;
using UnityEngine;

public class UnityAndroidExtras {
	public static UnityAndroidExtras instance = new UnityAndroidExtras();
	public static event Action onAlertViewButtonClicked;
	public static event Action onAlertViewNegativeButtonClicked;

	public void Init() {}

	public void makeToast(string text, int duration) {
		Debug.Log("toast: " + text);
	}

	public void alert(string text, string ok) {
		Debug.Log("alert: " + text + " [" + ok + "]");
	}

	public void alert(string text, string ok, string cancel) {
		Debug.Log("alert: " + text + " [" + ok + "] [" + cancel + "]");
	}

	public static void Answer(bool positive) {
		var clicked = positive ? onAlertViewButtonClicked : onAlertViewNegativeButtonClicked;
		if (clicked != null) {
			clicked();
		}
	}
}
