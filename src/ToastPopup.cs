using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ToastPopup : MonoBehaviour {
    public static ToastPopup Instance { get; set; }
    public TweenPosition ContentTween;
    public UILabel lblMessage;

    public static void Show(string message) {
        if (Instance == null) {
            GameObject popup = Instantiate(Resources.Load("Popup/ToastPopup")) as GameObject;
            PopupManager.instance.Add(popup);
            popup.transform.localScale = Vector3.one;
            Instance = popup.GetComponent<ToastPopup>();
        }
        Instance.gameObject.SetActive(true);
        // A toast still running is stopped, so its Hide does not cut the new message short.
        Instance.StopAllCoroutines();
        Instance.StartCoroutine(Instance.CoShow(message));
    }

    /// <summary>
    /// Slides in from y 52 to -48 in 0.3 s, stays until 1.5 s have passed, slides from -60 to 60 in
    /// 0.3 s, then hides. The whole toast lasts about 1.8 s.
    /// </summary>
    private IEnumerator CoShow(string message) {
        lblMessage.text = message;
        ContentTween.ResetToBeginning();
        ContentTween.from = new Vector3(0, 52f, 0);
        ContentTween.to = new Vector3(0, -48f, 0);
        ContentTween.duration = 0.3f;
        ContentTween.PlayForward();

        yield return new WaitForSeconds(1.5f);

        ContentTween.ResetToBeginning();
        ContentTween.from = new Vector3(0, -60, 0.0f);
        ContentTween.to = new Vector3(0, 60, 0.0f);
        ContentTween.duration = 0.3f;
        ContentTween.PlayForward();

        yield return new WaitForSeconds(0.3f);

        Hide();
    }

    public static void Hide() {
        if (Instance != null) {
            Instance.gameObject.SetActive(false);
        }
    }
}
