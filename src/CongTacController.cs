/*
 * A switch that opens every linked door while any object on the Reflect or Refract layer overlaps
 * it, and closes them when the overlap count returns to zero. ListCuaKhoas must be assigned
 * elsewhere before any trigger fires.
 */
using UnityEngine;
using System.Collections.Generic;

public class CongTacController : MonoBehaviour
{
	public int ID;

	public List<CuaKhoaController> ListCuaKhoas { get; set; }
	/// <summary>
	/// Counts overlapping pieces so the switch closes only when the last one leaves.
	/// </summary>
	int ColliderCount = 0;

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Reflect") || other.gameObject.layer == LayerMask.NameToLayer("Refract"))
		{
			ColliderCount++;
			// DoOpen runs on every enter, not only the first, so the doors re-tween each time
			// another piece arrives.
			DoOpen();
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Reflect") || other.gameObject.layer == LayerMask.NameToLayer("Refract"))
		{
			ColliderCount--;
			if (ColliderCount == 0)
			{
				DoClose();
			}
		}
	}
	
	public void DoOpen()
	{
		// Sprite 0 of InGameController's list is shown when open and sprite 1 when closed.
		GetComponent<SpriteRenderer>().sprite = InGameController.Instance.ListCongTacSprites[0];
		for (int i = 0, count = ListCuaKhoas.Count; i < count; i++)
		{
			ListCuaKhoas[i].DoAction(true);
		}
	}

	public void DoClose()
	{
		GetComponent<SpriteRenderer>().sprite = InGameController.Instance.ListCongTacSprites[1];
		for (int i = 0, count = ListCuaKhoas.Count; i < count; i++)
		{
			ListCuaKhoas[i].DoAction(false);
		}
	}
}
