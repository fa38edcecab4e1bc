/*
 * Sets up a creature that can join the player. On start it finds the Player, records its start
 * position, rolls a random stand flag and marks children. Collisions with other allies push it
 * away, and while isAlly is set it tracks an Animal inside its trigger as its enemy.
 */
using UnityEngine;

public class allyScript : MonoBehaviour
{

    public bool isAlly;
    public bool needFight;
    public int lvlNeed;
    public float turnSpeed;
    bool changeRot;
    bool changeStand;
    bool changeWalkRot;
    public Animation anim;
    GameObject player;
    GameObject enemy;
    public float damage;
    Vector3 startPos;
    public Texture[] horseTexture;
    public SkinnedMeshRenderer mat;
    public string[] stayAnims;
    public bool iFuckedWithYou;
    public bool iAmYourChild;
    public GameObject plane;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.Find("Player");
        startPos = transform.position;
        // The int Range excludes its upper bound, so roll is 0 or 1 with equal odds.
        int roll = Random.Range(0, 2);
        if (roll == 0)
        {
            changeStand = false;
        }
        if (roll == 1)
        {
            changeStand = true;
        }
        // A child also gets iFuckedWithYou set and is reset to unit scale.
        if (iAmYourChild)
        {
            iFuckedWithYou = true;
            transform.localScale = Vector3.one;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnCollisionEnter(Collision coll)
    {
        if (coll.gameObject.CompareTag("ally"))
        {
            // Applies the collision impulse in reverse as a force, pushing this body away from the
            // other ally.
            GetComponent<Rigidbody>().AddForce(coll.impulse * -1f);
        }
    }
    private void OnTriggerStay(Collider coll)
    {
        if (isAlly)
        {
            if (coll.CompareTag("Animal"))
            {
                // Keeps the first Animal found and ignores others while it is held.
                if (enemy == null)
                {
                    enemy = coll.gameObject;
                }
            }
        }
    }
    private void OnTriggerExit(Collider coll)
    {
        if (isAlly)
        {
            // Any Animal leaving clears enemy, even if it is not the one being held.
            if (coll.CompareTag("Animal"))
            {
                enemy = null;
            }
        }
    }
}
