/*
 * Runs a purchase dialog that is recreated on each Show, with a main view and a thank-you view
 * with fireworks; the game's screen camera is off while it is open. Closing, by button or the
 * Escape key, destroys it, turns the camera back on and sends a Purchase analytics event with
 * value −1. Restore is handed to IAPManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PurchasePopup : MonoBehaviour {
    public static PurchasePopup Instance { get; set; }

    public GameObject MainContainer;
    public GameObject ThankContainer;

    public List<PurchaseButton> ListPurchaseButtons;
    public UIButton btnPurchase;
    public ParticleSystem Firework;
    public int PatternID;

    void Awake() {
        // Each button receives its position in the list; IndexOf returns the first match, so a
        // button listed twice gets the same index both times.
        foreach(PurchaseButton btn in ListPurchaseButtons) {
            int index = ListPurchaseButtons.IndexOf(btn);
            btn.Init(index);
        }
        btnPurchase.gameObject.SetActive(false);
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            OnCloseClick();
        }
    }

    public static void Show() {
        DestroyPopup();
        Instance = ((GameObject)Instantiate(Resources.Load("Popup/PurchasePopup"))).GetComponent<PurchasePopup>();
        PopupManager.instance.Add(Instance.gameObject);
        Instance.transform.localScale = Vector3.one;
        Instance.ShowMain();
        GameManager.Instance.ScreenCamera.gameObject.SetActive(false);
    }

    public void ShowMain() {
        gameObject.SetActive(true);

        MainContainer.SetActive(true);
        ThankContainer.SetActive(false);
    }

    public void ShowThanks() {
        MainContainer.SetActive(false);
        ThankContainer.SetActive(true);
        
        Firework.Play();
    }

    /// <summary>
    /// The camera is turned back on even when no popup exists; Show relies on this and then turns
    /// it off again.
    /// </summary>
    private static void DestroyPopup() {
        if (Instance != null) {
            Destroy(Instance.gameObject);
        }
        GameManager.Instance.ScreenCamera.gameObject.SetActive(true);
    }

    public void OnCloseClick() {
        DestroyPopup();
        GameManager.Instance.SendAnalytics("Purchase", new Dictionary<string, object> { { "purchase", -1} });
    }

    public void OnNoThankClick() {
        OnCloseClick();
        GameManager.Instance.SendAnalytics("Purchase", new Dictionary<string, object> { { "purchase", -1 } });
    }

    public void OnRestoreClick() {
        IAPManager.instance.RestorePurchased();
    }
}
