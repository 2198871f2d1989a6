/*
 * Shows an energy percent as a label and two bar sprites: Slider0 jumps to the new width, while
 * Slider1 shrinks one unit per tick down to it and trails the drop.
 */
using UnityEngine;
using System.Collections;

public class EnergyManager : MonoBehaviour
{
	public UISprite Slider0;
    public UISprite Slider1;
	public UILabel lblPercent;

    public void Init()
    {
        Slider0.width = 162;
        Slider1.width = 162;
        lblPercent.text = "100%";
    }

	public void Set(int percent)
	{
		lblPercent.text = string.Format("{0}%", percent);
        // Maps 0–100 percent to 14–162 pixels with integer division; for example, 50 gives 14 +
        // 7400 / 100 = 88.
        int width = 14 + 148 * percent / 100;
		Slider0.width = width;
        StartCoroutine(CoWidth(width));
	}

    IEnumerator CoWidth(int width)
    {
        Slider1.gameObject.SetActive(true);
        // Slider1 only shrinks; a higher target leaves its width unchanged and hides it at once.
        while(Slider1.width > width)
        {
            Slider1.width--;
            yield return new WaitForSeconds(0.005f);
        }
        Slider1.gameObject.SetActive(false);
    }
}
