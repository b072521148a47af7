/*
 * Connects this component to the UnityAndroidExtras plugin. While enabled, it listens for the
 * alert dialog's positive and negative button events, and the handlers only log which button was
 * pressed. Start initialises the plugin, and the public methods show a toast or an alert with one
 * or two buttons.
 */
using UnityEngine;

public class AndroidExtras : MonoBehaviour
{
    void OnEnable()
    {
        UnityAndroidExtras.onAlertViewButtonClicked += onAlertButtonClicked;
        UnityAndroidExtras.onAlertViewNegativeButtonClicked +=
            onAlertNegativeButtonClicked;
    }

    /// <summary>
    /// Removes exactly the handlers added in OnEnable, so a disabled or destroyed component stops
    /// receiving alert callbacks.
    /// </summary>
    void OnDisable()
    {
        UnityAndroidExtras.onAlertViewButtonClicked -= onAlertButtonClicked;
        UnityAndroidExtras.onAlertViewNegativeButtonClicked -=
            onAlertNegativeButtonClicked;
    }

    void Start()
    {

        UnityAndroidExtras.instance.Init();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void showToast(string text)
    {
        UnityAndroidExtras.instance.makeToast(text, 1);
    }

    public void showAlertDialog(string alertText, string okText)
    {
        UnityAndroidExtras.instance.alert(alertText, okText);
    }

    public void showAlertDialog(string alertText, string okText, string cancelText)
    {
        UnityAndroidExtras.instance.alert(alertText, okText, cancelText);
    }

    public void onAlertButtonClicked()
    {
        Debug.Log("positive clicked");
    }

    public void onAlertNegativeButtonClicked()
    {
        Debug.Log("negative clicked");
    }
}
