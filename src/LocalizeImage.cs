/*
 * In Awake, replaces this object's UI Image sprite with ruSprite when the system language name
 * contains Russian.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeImage : MonoBehaviour {
    public Sprite ruSprite;
    void Awake () {
        if(Application.systemLanguage.ToString().Contains("Russian")){
            this.GetComponent<Image>().sprite = ruSprite;
        }
    }
}
