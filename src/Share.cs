/*
 * Opens the Android send intent through JNI, with plain text or with text plus a PNG image.
 * OnShareSimpleText and OnShareTextWithImage are the entry points: in the editor they only log,
 * and on device they start a coroutine. Each coroutine waits for the end of the frame, builds an
 * ACTION_SEND intent and starts it from Unity's current activity. The image path first writes the
 * texture into persistentDataPath.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class Share : MonoBehaviour {

	IEnumerator ShareAndroidText(string text) {
		// Defers building the intent until the current frame has finished rendering.
		yield return new WaitForEndOfFrame();
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
		currentActivity.Call ("startActivity", intentObject);
	}

	IEnumerator SaveAndShare(string text, Texture2D texture, string filename) {
		yield return new WaitForEndOfFrame();
		byte[] bytes = texture.EncodeToPNG();
		// Adds a .png suffix to the given name, and WriteAllBytes replaces any existing file with
		// that name.
		string path = Application.persistentDataPath + "/" + filename + ".png";
		File.WriteAllBytes(path, bytes);
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "image/*");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", path);
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);
		// Attaches the image stream only if the written file is found; otherwise only the text is
		// sent.
		bool fileExist = fileObject.Call<bool>("exists");
		Debug.Log("File exist : " + fileExist);
		if(fileExist)
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);

		// Unity's current activity launches the intent.
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
		currentActivity.Call ("startActivity", intentObject);
	}

	public void OnShareSimpleText(string text) {
		if (Application.isEditor) {
			Debug.Log ("Share with image");
		} else {
			StartCoroutine(ShareAndroidText(text));
		}
	}

	public void OnShareTextWithImage(string text, Texture2D texture, string filename) {
		if (Application.isEditor) {
			Debug.Log ("Share with image");
		} else {
			StartCoroutine(SaveAndShare(text, texture, filename));
		}
	}	
}
