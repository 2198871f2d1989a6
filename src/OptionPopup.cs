/*
 * Opens an options popup that shows the current language and steps through the ELanguage values
 * with wraparound. Each Show destroys any earlier instance and creates a fresh one under the popup
 * manager; closing destroys it.
 */
using System;
using UnityEngine;

public class OptionPopup : MonoBehaviour {
    public static OptionPopup Instance { get; set; }
    public UILabel lblLanguage;

    public static void Show() {
        DestroyPopup();

        Instance = ((GameObject)Instantiate(Resources.Load("Popup/OptionPopup"))).GetComponent<OptionPopup>();
        PopupManager.instance.Add(Instance.gameObject);
        Instance.transform.localScale = Vector3.one;

        Instance.Init();
    }

    public void Init() {
        gameObject.SetActive(true);
        UpdateLanguage();
    }

    private static void DestroyPopup() {
        if (Instance != null) {
            Destroy(Instance.gameObject);
        }
    }

    public void OnCloseClick() {
        DestroyPopup();
    }

    public void OnNextClick() {
        int count = Enum.GetValues(typeof(ELanguage)).Length;
        int index = (int)GameManager.Instance.Language;
        // With 3 languages, index 2 wraps to (2 + 1) % 3 = 0; this assumes the ELanguage values
        // run from 0 to count − 1.
        int next = (index + 1) % count;
        GameManager.Instance.SetLanguage((ELanguage)next, true);
        UpdateLanguage();
    }

    public void OnPrevClick() {
        int count = Enum.GetValues(typeof(ELanguage)).Length;
        int index = (int)GameManager.Instance.Language;
        // Adding count keeps the result non-negative: from index 0 with 3 languages, (0 − 1 + 3) %
        // 3 = 2.
        int next = (index - 1 + count) % count;
        GameManager.Instance.SetLanguage((ELanguage)next, true);
        UpdateLanguage();
    }

    public void UpdateLanguage() {
        lblLanguage.text = GameManager.LanguageTitles[GameManager.Instance.Language];
    }
}
