/*
 * Shows one reusable yes/no dialog: Show loads the prefab once, puts it under the popup manager,
 * fills in the message, stores both callbacks and turns off the game's screen camera while the
 * dialog is open. Each button runs its callback if one is set, then Hide deactivates the dialog
 * and turns the camera back on.
 */
using UnityEngine;
using System;

public class ConfirmPopup : MonoBehaviour {
    public static ConfirmPopup Instance { get; set; }
    public UILabel lblMessage;

    private Action OKAction { get; set; }
    private Action CancelAction { get; set; }

    public static void Show(string message, Action ok_action, Action cancel_action) {
        if (Instance == null) {
            GameObject popup = Instantiate(Resources.Load("Popup/ConfirmPopup")) as GameObject;
            PopupManager.instance.Add(popup);
            popup.transform.localScale = Vector3.one;
            Instance = popup.GetComponent<ConfirmPopup>();
        }
        Instance.gameObject.SetActive(true);
        // Init runs on every Show, so the callbacks from an earlier Show are replaced, not kept
        // alongside the new ones.
        Instance.Init(message, ok_action, cancel_action);
        GameManager.Instance.ScreenCamera.gameObject.SetActive(false);
    }

    public void Init(string message, Action ok_action, Action cancel_action) {
        gameObject.SetActive(true);
        lblMessage.text = message;
        OKAction = ok_action;
        CancelAction = cancel_action;
    }

    public void OnOKClick() {
        if (OKAction != null) {
            OKAction();
        }
        Hide();
    }

    public void OnCancelClick() {
        if (CancelAction != null) {
            CancelAction();
        }
        Hide();
    }

    public void Hide() {
        gameObject.SetActive(false);
        GameManager.Instance.ScreenCamera.gameObject.SetActive(true);
    }
}
