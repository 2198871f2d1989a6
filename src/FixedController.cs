/*
 * Logs a line at start and on each 2D collision this object receives.
 */
using UnityEngine;

public class FixedController : MonoBehaviour
{

    void Start()
    {
        Debug.Log("START");
    }


	void OnCollisionEnter2D(Collision2D other)
	{
        Debug.Log("OK");
	}
}
