/*
 * Static helpers: child lookup by name, sprite-to-texture copying, sibling reordering,
 * anchor-based sizing, a five-minute PlayerPrefs timer check, hex colour conversion and a
 * connectivity probe coroutine. They keep no state of their own.
 */
using UnityEngine;
using System;
using System.Collections;

public class SFun {
	/// <summary>
	/// Searches the object itself and all its descendants, inactive ones included. Returns the
	/// first with exactly that name, or null.
	/// </summary>
	public static GameObject getChildGameObject(GameObject fromGameObject, string withName) {
		Transform[] ts = fromGameObject.transform.GetComponentsInChildren<Transform>(true);
		foreach (Transform t in ts) if (t.gameObject.name == withName) return t.gameObject;
		return null;
	}

	public static Texture2D textureFromSprite(Sprite sprite) {
		// Sprites narrower or lower than their texture are copied into a new texture holding only
		// their pixels; otherwise the shared texture itself is returned.
		if (sprite.rect.width != sprite.texture.width || sprite.rect.height != sprite.texture.height) {
			Texture2D newTexture = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);
			Color[] newColors = sprite.texture.GetPixels((int)sprite.textureRect.x, 
				(int)sprite.textureRect.y, 
				(int)sprite.textureRect.width, 
				(int)sprite.textureRect.height );
			newTexture.SetPixels(newColors);
			newTexture.Apply();
			return newTexture;
		} else
			return sprite.texture;
	}

	/// <summary>
	/// Shifts the object among its siblings by delta; a negative delta moves it earlier.
	/// </summary>
	public static void moveInHierarchy(int delta, GameObject go) {
		var curIndex = go.transform.GetSiblingIndex();
		go.transform.SetSiblingIndex(curIndex + delta);
	}

	/// <summary>
	/// Size is the anchor span times the screen size, ignoring offsets. Anchors 0.25 to 0.75 on a
	/// screen 1080 wide give 540.
	/// </summary>
	public static Vector2 getSizeGameObject(GameObject go) {
	float width = Screen.width * (go.GetComponent<RectTransform>().anchorMax.x - go.GetComponent<RectTransform>().anchorMin.x);
	float height = Screen.height * (go.GetComponent<RectTransform>().anchorMax.y - go.GetComponent<RectTransform>().anchorMin.y);
	return new Vector2(width, height);
}

/// <summary>
/// True when no time is stored or more than five whole minutes have passed. Minutes are truncated,
/// so 5.9 gives false. The stored string must hold a DateTime in ToBinary form.
/// </summary>
public static bool checkRenvanexAdShow() {
		DateTime now = DateTime.Now;
		if(PlayerPrefs.GetString("wazzad_showtime").Equals(string.Empty)) {
			return true;
		}
		DateTime result = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("wazzad_showtime")));
		long spentMin = (long)now.Subtract(result).TotalMinutes;
		if(spentMin > 5) {
			return true;
		}
		return false;
	}

	public static string ColorToHex(Color32 color)
	{
		// Produces RRGGBB in uppercase; alpha is dropped.
		string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
		return hex;
	}

	public static Color HexToColor(string hex)
	{
		// Reads six or eight hex digits, and without the last pair alpha is 255.
		byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		byte a = hex.Length >= 8 ? byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber) : (byte)255;
		return new Color32(r,g,b,a);
	}

	/// <summary>
	/// Must run as a coroutine. The callback receives true when the request finishes without error.
	/// </summary>
	public static IEnumerator checkInternetConnection(Action<bool> action){
		WWW www = new WWW("http://google.com");
		yield return www;
		if (www.error != null) {
			action (false);
		} else {
			action (true);
		}
		www.Dispose();
	}
}
