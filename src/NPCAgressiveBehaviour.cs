/*
 * Once a second after Init, switches the NPC to battle state when the player is inside the squared
 * range, and back to simple state otherwise.
 */
using UnityEngine;
using System.Collections;

public class NPCAgressiveBehaviour : NPCBehaviour
{
	public float agrro_range_sqr;

	IEnumerator cr_Check ()
	{
		WaitForSeconds wfs = new WaitForSeconds (1);
		PlayerController player = PlayerController.Instance;
		while (true) {
			yield return wfs;
			if (Vector3.SqrMagnitude (player.position - transform.position) < agrro_range_sqr) {
				ToBattleState ();
			} else {
				ToSimpleState ();
			}
		}
	}

	public override void Init ()
	{
		base.Init ();
		StartCoroutine (cr_Check ());
	}
}
