/*
 * Shows one shared loading popup with a message, creating it from the Popup/LoadingPopup resource
 * on first use and reusing it afterwards; Hide only deactivates it and does nothing before the
 * first Show.
 */
using UnityEngine;

public class LoadingPopup : MonoBehaviour {
    public static LoadingPopup Instance { get; set; }
    public UILabel lblMessage;

    public static void Show(string message = "Loading...") {
        if (Instance == null) {
            GameObject popup = Instantiate(Resources.Load("Popup/LoadingPopup")) as GameObject;
            PopupManager.instance.Add(popup);
            popup.transform.localPosition = Vector3.zero;
            popup.transform.localScale = Vector3.one;
            Instance = popup.GetComponent<LoadingPopup>();
        }
        Instance.gameObject.SetActive(true);
        Instance.lblMessage.text = message;
    }

    public static void Hide() {
        if (Instance != null) {
            Instance.gameObject.SetActive(false);
        }
    }
}
