/*
 * Each physics step eases the object's yaw toward target and moves it straight at target by speed
 * units per second; while target is unset it does nothing.
 */
using UnityEngine;

public class NPCDance : MonoBehaviour {
	public float speed;
	public float rotation_speed;

	private Quaternion target_rotation;
	public string Key;
	public Transform target;

	private Transform myTransform;
	public Transform MyTransform {
		get {
			if (myTransform == null)
				myTransform = GetComponent<Transform> ();
			return myTransform;
		}
	}

	void Start(){

	}

	void FixedUpdate(){

		if (target == null)
			return;
		// Reading MyTransform here fills the cached myTransform field that the rest of the method
		// uses directly.
		if (MyTransform == null)
			return;
		// Rotation in look target. Wery easy
		target_rotation = Quaternion.LookRotation(target.position-myTransform.position);
		// Only yaw is kept, so the dancer stays upright.
		target_rotation = Quaternion.Euler(0, target_rotation.eulerAngles.y, 0);
		myTransform.rotation = Quaternion.Slerp(myTransform.rotation, target_rotation,Time.fixedDeltaTime * rotation_speed);

		//Robot stopping rotation
		myTransform.rotation = Quaternion.Euler(0,myTransform.eulerAngles.y,0);

		//Move forward
		float step = speed * Time.fixedDeltaTime;
		var direction = target.position-myTransform.position;
		// Normalizing makes the step independent of distance: speed 5 with a 0.02 s physics step
		// moves 0.1 units.
		Vector3 dir = direction.normalized * step;
		myTransform.position += dir;
	}
}
