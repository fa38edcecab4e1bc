/*
 * Watches this object's trigger for neutral creatures, allies and mission givers, and shows
 * btnGetAlly while one is in reach. Entering stores the object under the reference for its tag.
 * Leaving with any of the three tags clears all references and hides the button. GetOverHere acts
 * on a stored mission giver, and a positive timer keeps the SphereCollider off until it runs out.
 */
using UnityEngine;

public class neutralToAlly : MonoBehaviour
{
    public Sprite herd_sprite, baby_sprite;
    public GameObject btnGetAlly;
    GameObject ally;
    GameObject allyLover;
    float timer = 0;
    GameObject misObj;
    public GameObject plGm;
    public GameObject hChild;
    public GameObject textLvl;
    public Transform parent;
    public StatisticBox box;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The collider is disabled on every frame while the timer counts down in seconds, and it
        // is turned back on once the timer reaches zero.
        if (timer > 0)
        {
            timer -= Time.deltaTime;
            GetComponent<SphereCollider>().enabled = false;
        }
        else
        {
            if (!GetComponent<SphereCollider>().enabled)
            {
                GetComponent<SphereCollider>().enabled = true;
            }
        }
    }

    private void OnTriggerEnter(Collider coll)
    {
        // Only the reference for the entered tag is set, so references stored by earlier entries
        // are kept.
        if (coll.CompareTag("neutral"))
        {
            ally = coll.gameObject;
            btnGetAlly.SetActive(true);
        }
        if (coll.CompareTag("ally"))
        {
            allyLover = coll.gameObject;
            btnGetAlly.SetActive(true);
        }
        if (coll.CompareTag("misGiver"))
        {
            misObj = coll.gameObject;
            btnGetAlly.SetActive(true);
        }
    }
    private void OnTriggerExit(Collider coll)
    {
        // Leaving with any of these tags clears all three references and hides the button, even if
        // another tagged object is still in range.
        if (coll.CompareTag("neutral"))
        {
            ally = null;
            misObj = null;
            allyLover = null;
            btnGetAlly.SetActive(false);
        }
        if (coll.CompareTag("ally"))
        {
            ally = null;
            misObj = null;
            allyLover = null;
            btnGetAlly.SetActive(false);
        }
        if (coll.CompareTag("misGiver"))
        {
            ally = null;
            misObj = null;
            allyLover = null;
            btnGetAlly.SetActive(false);
        }
    }
    /// <summary>
    /// Takes a free mission from the quest giver in reach, who leaves until it is done.
    /// </summary>
    public void GetOverHere()
    {
        // The giver is hidden and the reference and button are cleared before MainConroller hands
        // out the quest, so pressing again finds nothing to act on.
        if (misObj != null)
        {
            misObj.SetActive(false);
            misObj = null;
            btnGetAlly.SetActive(false);
            MainConroller.Instance.GetFreeQuest();
        }
    }
}
