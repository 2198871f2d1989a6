/*
 * Holds an integer Index and runs in edit mode, with no other behavior.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LightReflect : MonoBehaviour {
    public int Index { get; set; }
    void Start () {
    }
}
