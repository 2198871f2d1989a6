/*
 * Animates a child object named "Cua" by scaling its x axis to 0.5 when opening and to 2 when
 * closing, over 0.3 seconds. Awake draws the child behind the parent and starts it closed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CuaKhoaController : MonoBehaviour
{
    public int ID;
    public GameObject Cua { get; set; }

    void Awake()
    {
        Cua = transform.FindChild("Cua").gameObject;
        GetComponent<SpriteRenderer>().sortingOrder = 2;
        Cua.GetComponent<SpriteRenderer>().sortingOrder = 1;
        DoAction(false);
    }

    public void DoAction(bool open)
    {
        if (Cua == null)
        {
            return;
        }

        // Any running tween is removed and the new one starts from the current scale, so a
        // reversal mid-animation continues from where it was.
        TweenScale tween_scale = Cua.GetComponent<TweenScale>();
        if (tween_scale)
        {
            Destroy(tween_scale);
        }
        StartCoroutine(CoAction(open));
    }

    IEnumerator CoAction(bool open)
    {
        TweenScale tween_scale = Cua.AddComponent<TweenScale>();
        tween_scale.from = Cua.transform.localScale;
        tween_scale.to = open ? new Vector3(0.5f, 1, 1) : new Vector3(2, 1, 1);
        tween_scale.duration = 0.3f;
        tween_scale.PlayForward();

        // This waits slightly past the 0.3 second duration before removing the tween.
        yield return new WaitForSeconds(0.35f);
        Destroy(tween_scale);
    }
}
