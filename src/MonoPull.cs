/*
 * Pools GameObjects by key. Init treats each child as a pool named after it, whose first child is
 * the template and whose other children are ready instances. Pop hands out a free instance,
 * cloning the template when none is free; Return deactivates an instance and marks it free.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MonoPull : MonoBehaviour
{
	public static MonoPull Instance;

	private Dictionary<string, List< PullNode>> pools;
	private Dictionary<string, GameObject > templates;

	public void Init ()
	{
		Instance = this;
		pools = new Dictionary<string, List<PullNode>> ();
		templates = new Dictionary<string, GameObject> ();
		for (int i = 0; i <	transform.childCount; i++) {
			Transform child = transform.GetChild (i);
			pools.Add (child.name, new List<PullNode> ());
			// The template is never added to its pool list, so Pop never hands it out.
			templates.Add (child.name, child.GetChild (0).gameObject);
			for (int j = 1; j < child.childCount; j++) {
				pools[child.name].Add(new PullNode(){obj = child.GetChild(j).gameObject});
                     
			}
		}
	}
    public void InitForEditor()
    {
        
        templates = new Dictionary<string, GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            templates.Add(child.name, child.GetChild(0).gameObject);

        }
    }
	public GameObject Get (string key)
	{
		return templates [key];
	}

	public GameObject Pop (string key)
	{
		PullNode node = pools [key].Find (x => !x.active);
		if (node == null) {
			node = Extend (key);
		}
        Rigidbody rb = node.obj.GetComponent<Rigidbody>();
        if (rb)
        {
            // Clears isKinematic on any Rigidbody, so physics is back on for every popped object
            // whatever state it was returned in.
            rb.isKinematic = false;
        }
		node.active = true;
		node.obj.SetActive (true);
        
		return node.obj;
	}

	public void Return (GameObject obj, string key)
	{
		PullNode node = pools [key].Find (x => x.obj == obj);
		node.active = false;
		node.obj.SetActive (false);
	}

	public void Return (GameObject obj)
	{
		// Finds the key by scanning every pool's list for the object, then returns it under that
		// key.
		string key = pools.First (x => x.Value.Find (y => y.obj == obj) != null).Key;
		Return (obj, key);
	}

	private PullNode Extend (string key)
	{
		GameObject obj = Instantiate (templates[key]);
		obj.transform.SetParent (templates [key].transform.parent);
		PullNode node = new PullNode (){ obj = obj};
		pools [key].Add (node);
		return node;
	}
	class PullNode
	{
		public GameObject obj;
		public bool active;
	}
}
