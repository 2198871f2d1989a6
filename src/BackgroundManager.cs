/*
 * Swaps the scene background sprite and its matching environment particle effect, and toggles
 * decorative pattern objects. Awake registers the instance and sets the remembered index to -1, so
 * the first SetBackground call with a non-negative index loads prefabs. A later call with the same
 * index skips loading and only re-randomises the horizontal offset and resets the tint.
 * SetBackground parents the effect under InGameController's camera, so that controller must
 * already exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundManager : MonoBehaviour
{
	GameObject Background { get; set; }
    ParticleSystem EvironmentParticle { get; set; }
    public static BackgroundManager Instance { get; set; }

	int BackgroundIndex { get; set; }

    public List<GameObject> ListPatterns;

	void Awake()
	{
		Instance = this;
        BackgroundIndex = -1;
	}
		
    private List<Color32> ListBackgroundColors = new List<Color32>()
    {
        new Color32(215, 215, 215, 255),
        new Color32(129, 129, 129, 255),
        new Color32(140, 140, 140, 255),
        new Color32(131, 131, 131, 255),
        new Color32(166, 166, 166, 255),
    };

	public void SetBackground(int index, bool ingame)
	{
        if (index == BackgroundIndex)
        {
            // Random offset in -650..650 local units.
            Background.transform.localPosition = new Vector3(Random.Range(-65f, 65f) * 10f, 0, 0);
            Background.GetComponent<UISprite>().color = Color.white;
            return;
        }

        BackgroundIndex = index;

		// The old instance is destroyed before its replacement is created, so only one background
		// stays under this object.
		if (Background != null)
		{
			Destroy(Background);
		}
		// The background path uses the raw index while the effect path below uses index + 1 after
		// a literal zero; for example, index 2 loads Backgrounds/Background2 and
		// EFF_Background_03.
		Background = Instantiate(Resources.Load(string.Format("Backgrounds/Background{0}", index))) as GameObject;
        Background.SetActive(true);
        Background.transform.parent = transform;
        Background.transform.localScale = new Vector3(1.26f, 1.26f, 1f);

        if (EvironmentParticle != null)
            Destroy(EvironmentParticle.gameObject);

        GameObject eff = Instantiate(Resources.Load(string.Format("FX/Prefabs/EFF_Background_0{0}", index + 1))) as GameObject;
        eff.transform.parent = InGameController.Instance.Camera.transform;
        eff.transform.localScale = Vector3.one;
        eff.transform.localPosition = Vector3.zero;

        EvironmentParticle = eff.GetComponent<ParticleSystem>();

        Background.transform.localPosition = new Vector3(Random.Range(-65f, 65f) * 10f, 0, 0);
        Background.GetComponent<UISprite>().color = Color.white;
	}

    public void SetPattern(int index)
    {
        for (int i = 0, count = ListPatterns.Count; i < count; i++)
        {
            ListPatterns[i].SetActive(false);
        }
        // An out-of-range index such as -1 leaves every pattern hidden.
        if (index >= 0 && index < ListPatterns.Count)
            ListPatterns[index].SetActive(true);
    }
}
