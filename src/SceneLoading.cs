using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneLoading : MonoBehaviour {

	public Image loadingBar;

	public string scene;

	IEnumerator Start() {
		yield return LoadLevelWithProgress(scene);
	}
	// The target scene is loaded asyncronously
	// loadingBar.fillAmount is updated according to the loading progress
	IEnumerator LoadLevelWithProgress(string level) {

		AsyncOperation async = SceneManager.LoadSceneAsync(level);
		while (!async.isDone) {
			// progress stays near 0.9 until activation, so the bar may not reach full before the
			// scene switches.
			loadingBar.fillAmount = async.progress;
			yield return null;
		}
	}
}
