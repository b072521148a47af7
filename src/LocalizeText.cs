/*
 * In Awake, on Russian systems, replaces this object's UI Text with text_ru and turns each NEWLINE
 * marker into a line break.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeText : MonoBehaviour {
	public string text_ru;
	// Use this for initialization
	void Awake () {
       if(Application.systemLanguage.ToString().Contains("Russian")){
            this.GetComponent<Text>().text = text_ru.Replace("NEWLINE", "\n");
        }

	}
}
