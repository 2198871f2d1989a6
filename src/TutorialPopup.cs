/*
 * Shows one tutorial page from ListTutorials: each Show destroys any earlier popup, builds a new
 * one under the popup manager and activates only the page at tutorial_index. Any click destroys
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialPopup : MonoBehaviour {
    public static TutorialPopup Instance { get; set; }
    public List<GameObject> ListTutorials;

    public static void Show(int tutorial_index) {
        DestroyPopup();

        Instance = ((GameObject)Instantiate(Resources.Load("Popup/TutorialPopup"))).GetComponent<TutorialPopup>();
        PopupManager.instance.Add(Instance.gameObject);
        Instance.transform.localScale = Vector3.one;

        Instance.Init(tutorial_index);
    }

    public void Init(int tutorial_index) {
        foreach(GameObject tutorial in ListTutorials) {
            tutorial.SetActive(false);
        }

        // tutorial_index must be a valid index into ListTutorials; all pages are hidden first, so
        // exactly one page is visible.
        ListTutorials[tutorial_index].SetActive(true);
    }

    public static void DestroyPopup() {
        if (Instance != null) {
            Destroy(Instance.gameObject);
        }
    }

    public void OnClick() {
        DestroyPopup();
    }
}
