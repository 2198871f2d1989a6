/*
 * Switches a pot object among four particle effects that stand for its states: normal, white
 * charge, red and win. Awake loads each effect prefab from Resources, parents it here, and leaves
 * only the normal one showing. Each Load method records a ChauCayState and shows its own effect
 * while hiding the others. Charging sounds play on entering LIGHT_WHITE, and the end-charge sound
 * plays only on returning to NORMAL from LIGHT_WHITE.
 */
using UnityEngine;

public class ChauCayController : MonoBehaviour
{
	public ChauCayState State { get; set; }

	public ParticleSystem NormalParticle;
	public ParticleSystem LifeParticle;
	public ParticleSystem DieParticle;
	public ParticleSystem WinParticle;

	void Awake()
	{
        GameObject prefab;
        prefab = Instantiate(Resources.Load("FX/Prefabs/EFF_ChauCay")) as GameObject;
        prefab.transform.parent = transform;
        prefab.transform.localPosition = Vector3.zero;
        NormalParticle = prefab.GetComponent<ParticleSystem>();
        NormalParticle.gameObject.SetActive(true);

        prefab = Instantiate(Resources.Load("FX/Prefabs/EFF_YellowGlow")) as GameObject;
        prefab.transform.parent = transform;
        prefab.transform.localPosition = Vector3.zero;
        LifeParticle = prefab.GetComponent<ParticleSystem>();
        LifeParticle.gameObject.SetActive(false);

        prefab = Instantiate(Resources.Load("FX/Prefabs/EFF_RedGlow")) as GameObject;
        prefab.transform.parent = transform;
        // The red glow sits 0.35 units above the pivot, unlike the other effects.
        prefab.transform.localPosition = new Vector3(0, 0.35f, 0);
        DieParticle = prefab.GetComponent<ParticleSystem>();
        DieParticle.gameObject.SetActive(false);

        prefab = Instantiate(Resources.Load("LightWin")) as GameObject;
        prefab.transform.parent = transform;
        prefab.transform.localPosition = new Vector3(0, 0, 0);
        WinParticle = prefab.GetComponent<ParticleSystem>();
        WinParticle.gameObject.SetActive(false);
	}

	public void LoadWinParticle()
	{
        // The other Load methods never touch WinParticle, so once shown it stays on.
        State = ChauCayState.FINISHED;
		NormalParticle.gameObject.SetActive(false);
		LifeParticle.gameObject.SetActive(false);
		DieParticle.gameObject.SetActive(false);
        WinParticle.gameObject.SetActive(true);
	}

	public void LoadNormalParticle()
	{
        // This reads the previous state before it is overwritten below.
        if (State == ChauCayState.LIGHT_WHITE)
        {
            SoundManager.Instance.Play(SOUND.END_CHARGE);
        }
        State = ChauCayState.NORMAL;
		NormalParticle.gameObject.SetActive(true);
		LifeParticle.gameObject.SetActive(false);
		DieParticle.gameObject.SetActive(false);
	}

	public void LoadLifeParticle()
	{
        SoundManager.Instance.Play(SOUND.START_CHARGE);
        SoundManager.Instance.Play(SOUND.CHARGING);
        State = ChauCayState.LIGHT_WHITE;
		NormalParticle.gameObject.SetActive(false);
		LifeParticle.gameObject.SetActive(true);
		DieParticle.gameObject.SetActive(false);
	}

	public void LoadDieParticle()
	{
        State = ChauCayState.LIGHT_RED;
		NormalParticle.gameObject.SetActive(false);
		LifeParticle.gameObject.SetActive(false);
		DieParticle.gameObject.SetActive(true);
	}
}
