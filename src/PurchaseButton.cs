/*
 * Button that, on click, starts the purchase for its product index through IAPManager and logs
 * that index to analytics.
 */
using System.Collections.Generic;
using UnityEngine;

public class PurchaseButton : MonoBehaviour
{
    public UILabel lblPrice;

    int ID
    {
        get; set;
    }
    public void Init(int id)
    {
        ID = id;
    }
    void OnClick()
    {
        IAPManager.instance.PurchaseProductIndex(ID);
        GameManager.Instance.SendAnalytics("Purchase", new Dictionary<string, object>() { { "purchase", ID } });
    }
}
