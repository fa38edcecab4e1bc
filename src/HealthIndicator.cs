/*
 * Scales a fill sprite along x to show a fraction of its starting width, and fades the back and
 * fill sprites in or out over anim_time.
 */
using UnityEngine;

public class HealthIndicator : SimpleIndicator
{

	public SpriteRenderer sr_fill;
	Transform fill_trans;
	float base_x_scale;
	float x_scale;
	Vector3 tmp_vect;

	public override void Init ()
	{
		// Captures the base scale only once, so value stays a fraction of the original width.
		if (inited) {
			return;
		}
		if (!gameObject.activeInHierarchy) {
			gameObject.SetActive (true);
		}
		fill_trans = sr_fill.transform;
		tmp_vect = fill_trans.localScale;
		base_x_scale = fill_trans.localScale.x;
		x_scale = base_x_scale;
		inited = true;
	}

	public float value {
		get { return x_scale / base_x_scale; }
		set { 
			// With a base x scale of 2, setting 0.5 gives an x scale of 1 and reads back as 0.5.
			x_scale = base_x_scale * value; 
			tmp_vect.x = x_scale;
			fill_trans.localScale = tmp_vect;
		}
	}

	protected override System.Collections.IEnumerator cr_Show ()
	{
		Color col = Color.white;
		float time = 0f;
		while (time < anim_time) {
			yield return null;
			time += Time.deltaTime;
			col.a = time / anim_time;
			sr_back.color = col;
			sr_fill.color = col;
		}

	}

	protected override System.Collections.IEnumerator cr_Hide ()
	{
		Color col = Color.white;
		float time = anim_time;
		while (time > 0) {
			yield return null;
			time -= Time.deltaTime;
			col.a = time / anim_time;
			sr_back.color = col;
			sr_fill.color = col;
		}
	}
}
