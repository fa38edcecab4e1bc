/*
 * Passes trigger enter and exit events to the callbacks given to Init, but only for colliders that
 * carry an IInterractable component.
 */
using UnityEngine;
using System;

public class InterractableSercher : MonoBehaviour
{
	public void Init (Action<IInterractable> OnEnter, Action<IInterractable> OnExit)
	{
		// Handlers are added with +=, so calling Init twice subscribes them twice.
		OnObjectEnter += OnEnter;
		OnObjectExit += OnExit;
	}

	public event Action<IInterractable> OnObjectEnter;

	void OnTriggerEnter (Collider trigger)
	{
		IInterractable int_obj = trigger.GetComponent<IInterractable> ();
		if (int_obj != null && OnObjectEnter != null) {
			OnObjectEnter (int_obj);
		}
	}

	public event Action<IInterractable> OnObjectExit;

	void OnTriggerExit (Collider trigger)
	{
		IInterractable int_obj = trigger.GetComponent<IInterractable> ();
		if (int_obj != null && OnObjectExit != null) {
			OnObjectExit (int_obj);
		}
	}
}
