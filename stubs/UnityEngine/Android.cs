// Stand-in for Unity's bridge to the phone's Java side (AndroidJavaClass, AndroidJavaObject); it is not Unity
// and runs no Java. It does what the game asks of Android: an intent keeps its action, type and extras, a file
// tells whether it exists here, a Uri is made from a file, and the activity's startActivity (the phone opening
// the share sheet) writes the intent to the log and keeps it in lastStarted.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public class AndroidJavaObject {
		public static AndroidJavaObject lastStarted;
		public string className;
		public object[] args;
		public string action, type;
		public List<KeyValuePair<string, object>> extras = new List<KeyValuePair<string, object>>();

		public AndroidJavaObject(string className, params object[] args) {
			this.className = className;
			this.args = args;
		}

		public T Call<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }
		public void Call(string methodName, params object[] args) { Invoke(methodName, args); }

		object Invoke(string method, object[] a) {
			switch (className + "." + method) {
				case "android.content.Intent.setAction": action = (string)a[0]; return this;
				case "android.content.Intent.setType": type = (string)a[0]; return this;
				case "android.content.Intent.putExtra": extras.Add(new KeyValuePair<string, object>((string)a[0], a[1])); return this;
				case "java.io.File.exists": return File.Exists((string)args[0]);
				case "android.app.Activity.startActivity":
					lastStarted = (AndroidJavaObject)a[0];
					Debug.Log("startActivity: " + lastStarted);
					return null;
			}
			throw new AndroidJavaException("no method " + method + " on " + className);
		}

		public override string ToString() {
			if (className != "android.content.Intent") {
				return string.Join(" ", args);
			}
			return "intent " + action + " " + type + string.Concat(extras.Select(e => " " + e.Key + "=" + e.Value));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) {}

		public T GetStatic<T>(string fieldName) {
			switch (className + "." + fieldName) {
				case "android.content.Intent.ACTION_SEND": return (T)(object)"android.intent.action.SEND";
				case "android.content.Intent.EXTRA_TEXT": return (T)(object)"android.intent.extra.TEXT";
				case "android.content.Intent.EXTRA_STREAM": return (T)(object)"android.intent.extra.STREAM";
				case "com.unity3d.player.UnityPlayer.currentActivity": return (T)(object)new AndroidJavaObject("android.app.Activity");
			}
			throw new AndroidJavaException("no field " + fieldName + " on " + className);
		}

		public T CallStatic<T>(string methodName, params object[] args) {
			if (className + "." + methodName == "android.net.Uri.fromFile") {
				return (T)(object)new AndroidJavaObject("android.net.Uri", "file://" + ((AndroidJavaObject)args[0]).args[0]);
			}
			throw new AndroidJavaException("no method " + methodName + " on " + className);
		}
	}

	public class AndroidJavaException : System.Exception {
		public AndroidJavaException(string message) : base(message) {}
	}
}
