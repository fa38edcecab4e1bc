/*
 * Adds the same once-a-second range check to any NPCBehaviour as a separate component, running
 * only while it is enabled.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(NPCBehaviour))]
public class NPCAutoBattleRange : MonoBehaviour
{
	public float agrro_range_sqr;
	NPCBehaviour linked_npc;
	PlayerController player;

	void Start ()
	{
		// Start runs after OnEnable, but the coroutine waits a second before its first read of
		// player.
		player = PlayerController.Instance;
	}

	void OnEnable ()
	{
		StartCoroutine (cr_Check ());
	}

	void OnDisable ()
	{
		StopAllCoroutines ();
	}

	IEnumerator cr_Check ()
	{
		WaitForSeconds wfs = new WaitForSeconds (1);
		linked_npc = GetComponent<NPCBehaviour> ();
		while (true) {
			yield return wfs;
			if (Vector3.SqrMagnitude (player.position - transform.position) < agrro_range_sqr) {
				linked_npc.ToBattleState ();
			} else {
				linked_npc.ToSimpleState ();
			}
		}
	}
}
