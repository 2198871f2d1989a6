/*
 * Acts as the parent of every popup: the lazy instance finds the object tagged PopupManager, and
 * Add moves a popup under it at the local origin and onto the GUIPOPUP layer. On Awake, any
 * children left under it are destroyed.
 */
using UnityEngine;

public class PopupManager : MonoBehaviour {
    private static PopupManager _instance = null;
    public static PopupManager instance {
        get {
            if (_instance == null) {
                _instance = GameObject.FindGameObjectWithTag("PopupManager").GetComponent<PopupManager>();
            }
            return _instance;
        }
    }

    public void Add(GameObject obj) {
        obj.transform.parent = gameObject.transform;
        obj.transform.localPosition = Vector3.zero;
        Utils.SetLayer(obj.transform, "GUIPOPUP", true);
    }

    private void Awake() {
        foreach (Transform tf in transform) {
            Destroy(tf.gameObject);
        }
    }
}
