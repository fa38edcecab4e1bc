/*
 * Places a text popup at a point. Each frame it turns the popup to face the player's camera,
 * floats it upward and fades it over the last fade_time seconds. It then returns the object to the
 * pool under "Popup".
 */
using UnityEngine;
using System.Collections;

public class InGamePopup : MonoBehaviour
{

	public TextMesh text;
	public float TTL;
	public float speed;
	Color color;
	public float fade_time = 1;

	public void Show (Vector3 point, Color col, string val, float ttl = 0)
	{
		transform.position = point;
		text.color = col;
		text.text = val;
		color = col;
		special_ttl = ttl == 0 ? TTL : ttl;
		StartCoroutine ("cr_Flash");
		text.GetComponent<Renderer>().sortingOrder = 10;
		gameObject.SetActive (true);
	}

	float special_ttl;

	IEnumerator cr_Flash ()
	{
		float t = 0f;
		Color col = color;
		while (t < special_ttl) {
			transform.LookAt (PlayerController.Instance.camera.transform);
			transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y + 180f, 0f);
			t += Time.deltaTime;
			transform.Translate (0, speed * Time.deltaTime, 0f);
			// With ttl 3 and fade_time 1, alpha stays 1 until t reaches 2, then falls to 0 by 3.
			col.a = t < special_ttl - fade_time ? 1 : (special_ttl - t) / fade_time;
			text.color = col;
			yield return null;
		}
		MonoPull.Instance.Return (gameObject, "Popup");
	}
}
