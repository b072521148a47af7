/*
 * Drives one key whose TextMesh label decides how it reacts to a trigger hit: it counts the hit,
 * explodes, or flashes an error colour. Keys whose label appears in the "line1" string take
 * numbered hits, and their label shows how many are still needed. Labels found in the Manager's
 * prizes list blink through prizeColors. OnEnable reads the starting health from the label, and
 * OnDisable stops the coroutines and clears the counters, so a re-enabled key starts fresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KeyController : MonoBehaviour {
    public Color activeColor;
    public Color errorColorIn, errorColorOut;
    public List<Color> prizeColors = new List<Color>();
    public float flashAnimTime = 0.2f;
    public int flashAnimCount = 5;
    int flashAnimCurrentCount = 0;
    Coroutine flash;

    /// <summary>
    /// maxHealth is set from the numeric label in OnEnable and is at least 1; currentHealth counts
    /// hits toward it.
    /// </summary>
    int maxHealth = 1;
    int currentHealth = 0;
    int prizeCount = 0;

    void OnTriggerEnter2D(Collider2D coll){
        // Colliders whose names contain keyTop or keybutton are ignored, and any other collider
        // counts as a hit.
        if (coll.gameObject.name.Contains("keyTop") == false 
            && coll.gameObject.name.Contains("keybutton") == false) {
            //match to the string
            string matchLine = LanguageController.GetString("line1");
            bool check = false;
            if (matchLine.Contains(this.gameObject.GetComponent<TextMesh>().text)) {
                check = true;
                // With doubleX on, each hit counts as two: a key labelled 3 shows 1 after its
                // first hit (3 - 2) and explodes on the second.
                if (Manager.GetInstance().doubleX) {
                    currentHealth += 2;
                }else{
                    currentHealth += 1;
                }
            }

            // The key is still alive, so its label becomes the hits still needed and AddExplosion
            // is called with false; for example, maxHealth 5 after one hit shows 4.
            if (check == true && currentHealth < maxHealth) {
                this.gameObject.GetComponent<TextMesh>().text = (maxHealth - currentHealth).ToString();
                Manager.GetInstance().AddExplosion(coll.gameObject, this.gameObject, false, string.Empty);
            } else if (Manager.GetInstance().prizes.Contains(this.gameObject.GetComponent<TextMesh>().text) 
                || (check == true && currentHealth >= maxHealth)
                || coll.gameObject.GetComponentInChildren<TextMesh>().text.Contains(this.gameObject.GetComponent<TextMesh>().text)) {
                // Prize keys, keys whose health is used up, and keys whose label occurs in the
                // colliding object's text all go to AddExplosion with true and the label.
                Manager.GetInstance().AddExplosion(coll.gameObject, this.gameObject, true, this.gameObject.GetComponent<TextMesh>().text);
            } else {
                //flash, restarted from its first step when the key is hit again
                if (flash != null) StopCoroutine(flash);
                flashAnimCurrentCount = 0;
                flash = StartCoroutine(FlashAnim());
            }

        }
    }

    /// <summary>
    /// Every flashAnimTime seconds, for flashAnimCount steps, the colour goes from white to
    /// errorColorIn and then alternates with errorColorOut. At the end it is set back to white, so
    /// 0.2 s and 5 steps make a one-second flash. A starting colour other than these three stays
    /// unchanged until that final reset.
    /// </summary>
    IEnumerator FlashAnim() {
        while (flashAnimCurrentCount < flashAnimCount) {
            yield return new WaitForSeconds(flashAnimTime);
            flashAnimCurrentCount += 1;
            if (this.gameObject.GetComponentInChildren<TextMesh>().color == Color.white) {
                this.gameObject.GetComponentInChildren<TextMesh>().color = errorColorIn;
            } else if (this.gameObject.GetComponentInChildren<TextMesh>().color == errorColorIn) {
                this.gameObject.GetComponentInChildren<TextMesh>().color = errorColorOut;
            } else if (this.gameObject.GetComponentInChildren<TextMesh>().color == errorColorOut) {
                this.gameObject.GetComponentInChildren<TextMesh>().color = errorColorIn;
            }
            
        }
        this.gameObject.GetComponentInChildren<TextMesh>().color = Color.white;
        flashAnimCurrentCount = 0;
    }

    /// <summary>
    /// Shows the next entry of prizeColors every flashAnimTime seconds and wraps prizeCount to 0
    /// after the last one; the list must hold at least one colour for the index to be valid.
    /// </summary>
    IEnumerator FlashAnimPrize() {
        while (this.gameObject.activeSelf) {
            yield return new WaitForSeconds(flashAnimTime);
            this.gameObject.GetComponentInChildren<TextMesh>().color = prizeColors[prizeCount];
            prizeCount += 1;
            if (prizeCount > prizeColors.Count - 1) {
                prizeCount = 0;
            }
        }
        this.gameObject.GetComponentInChildren<TextMesh>().color = activeColor;
        prizeCount = 0;
    }

    void OnDisable() {
        // Clearing health and animation counters here means that, when the key is enabled again,
        // it starts from zero hits and the first prize colour.
        StopAllCoroutines();
        flashAnimCurrentCount = 0;
        currentHealth = 0;
        prizeCount = 0;
    }

    void OnEnable() {
        // Prize labels are checked first, so a prize key blinks and never gets a health value from
        // its label.
        if (Manager.GetInstance().prizes.Contains(this.gameObject.GetComponent<TextMesh>().text)) {
            //flash
            StartCoroutine(FlashAnimPrize());
        } else if (LanguageController.GetString("line1").Contains(this.gameObject.GetComponent<TextMesh>().text) == false) {
            this.gameObject.GetComponentInChildren<TextMesh>().color = Color.white;
        } else {
            this.gameObject.GetComponentInChildren<TextMesh>().color = activeColor;

            if (LanguageController.GetString("line1").Contains(this.gameObject.GetComponent<TextMesh>().text)) {
                //get matched first
                maxHealth = int.Parse(this.gameObject.GetComponent<TextMesh>().text);
                if (maxHealth < 1) {
                    maxHealth = 1;
                }
            }
        }
        currentHealth = 0;
    }
}
