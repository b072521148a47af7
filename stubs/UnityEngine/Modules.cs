// Stand-in for Unity's UI, scene management and ads modules; written from the game's calls, it is not Unity.
// Nothing is drawn, and no ad is fetched: the ad service writes to the log.
using System;
using System.Linq;

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
	}

	public class Image : Behaviour {
		public Sprite sprite;
		public float fillAmount = 1;
	}

	public class Button : Behaviour {}

	public class LayoutElement : Behaviour {
		public float preferredWidth;
	}

	public class HorizontalOrVerticalLayoutGroup : Behaviour {
		public float spacing;
	}

	// The rows are placed by the scene; only the spacing is held.
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup {}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup {
		// Lays the active children side by side, each its preferred width wide, centred on the row.
		internal void Layout() {
			var items = transform.children.Where(t => t.gameObject.activeSelf).ToList();
			var widths = items.Select(t => t.GetComponent<LayoutElement>() is LayoutElement e ? e.preferredWidth : 0).ToList();
			float x = -(widths.Sum() + spacing * (items.Count - 1)) / 2;
			for (int i = 0; i < items.Count; i++) {
				items[i].localPosition = new Vector3(x + widths[i] / 2, 0, 0);
				x += widths[i] + spacing;
			}
		}
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// Progress grows a tenth a frame up to 0.9; then the scene registered under that name replaces this one.
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadAsync(sceneName); }
	}
}

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static bool isSupported = true;
		// What each shown ad ends with; a test may set another.
		public static ShowResult result = ShowResult.Finished;
		static bool initialized;

		public static void Initialize(string gameId, bool testMode) { initialized = true; }
		public static bool IsReady(string zoneId) { return initialized; }

		public static void Show(string zoneId, ShowOptions options) {
			Debug.Log("ad: " + zoneId);
			options.resultCallback(result);
		}
	}
}
