/*
 * Moves a follower toward a target on every physics step. It turns with a slerp, drives forward
 * along its own facing at move_speed, and caps its height at 102. Start aims it at the player and
 * starts a once-a-second range check that matches the player's speed. Touching an object tagged
 * Mother makes her the target and sets TofindMother, so range checks and player contact stop
 * changing its speed. A per-frame arrival check then completes the current mission one second
 * after it gets close.
 */
using UnityEngine;
using System.Collections;
public class FollwingAnimals : MonoBehaviour
{
    /// <summary>
    /// Setting this also copies the value into the Animator's "Walk" bool; writing out_of_range_
    /// directly skips the Animator.
    /// </summary>
    public bool out_of_range
    {
        get { return out_of_range_; }
        set
        {
            out_of_range_ = value;
            anim.SetBool("Walk", out_of_range_);
        }
    }
    public bool out_of_range_;

    public float distance;
    public float move_speed;
    private Transform myTransform;
    public Transform MyTransform
    {
        get
        {

            // Caches the Transform on first use; cr_CheckRange reads the cached field directly,
            // and FixedUpdate has filled it through this property before the first one-second wait
            // ends.
            if (!myTransform) { myTransform = GetComponent<Transform>(); }
            return myTransform;
        }
    }

    public Animator anim;
    public Transform target;
    public float Sqr_Range = 16f;
    public float rotation_speed = 2f;
    private Quaternion target_rotation;
    public bool TofindMother;

    public Vector3 position
    {
        get { return MyTransform.position; }
        set { MyTransform.position = value; }
    }
    void Start()
    {
        target = MainConroller.Instance.player.transform;
        StartCoroutine(cr_CheckRange());
        move_speed = MainConroller.Instance.player.base_speed * MainConroller.Instance.player.speed_multipler;
    }
    /// <summary>
    /// Once a second, halts the animal inside range and restores player speed and turning when it
    /// falls behind.
    /// This is skipped once it is heading to the mother, so its approach speed is left alone.
    /// </summary>
    IEnumerator cr_CheckRange()
    {
        WaitForSeconds wfs = new WaitForSeconds(1f);
        while (true)
        {
            yield return wfs;
            if (!TofindMother)
            {
                // Comparing squared distance with Sqr_Range avoids a square root; the default 16
                // stands for a range of 4 units.
                distance = Vector3.SqrMagnitude(target.position - myTransform.position);
                if (distance > Sqr_Range)
                {
                    move_speed = MainConroller.Instance.player.base_speed * MainConroller.Instance.player.speed_multipler;
                    rotation_speed = 2;
                }
                else
                {
                    move_speed = 0;
                }
            }
        }
    }
    void FixedUpdate()
    {
        target_rotation = Quaternion.LookRotation(target.position - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, target_rotation, Time.fixedDeltaTime * rotation_speed);
        // Translate moves along local z, so the animal walks where the slerp has turned it so far,
        // not straight at the target.
        MyTransform.Translate(0, 0, move_speed * Time.fixedDeltaTime);
        if (position.y > 102f)
        {
            position = new Vector3(position.x, 102f, position.z);
        }

    }

    /// <summary>
    /// Touching the mother retargets the animal to her and starts the arrival check. Touching the
    /// player stops both moving and turning, until it heads for the mother.
    /// </summary>
    void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.CompareTag("Mother"))
        {
            TofindMother = true;
            rotation_speed = 2;
            target = coll.transform;
            StopCoroutine(cr_CheckRange());
            StartCoroutine(cr_Check());
        }
        if (!TofindMother && coll.gameObject.CompareTag("Player"))
        {
            move_speed = 0;
            rotation_speed = 0;
        }
    }
    void OnCollisionExit(Collision coll)
    {
        if (coll.gameObject.CompareTag("Player"))
        {
            move_speed = PlayerController.Instance.base_speed * PlayerController.Instance.speed_multipler;

        }
    }
    IEnumerator cr_Check()
    {
        Debug.Log("Check");
        // Waits until the squared distance is within (move_speed / rotation_speed)^2 + 1: with
        // move_speed 4 and rotation_speed 2 the bound is 4 + 1 = 5, about 2.24 units.
        while (Vector3.SqrMagnitude(target.position - this.transform.position) > ((move_speed / rotation_speed) * (move_speed / rotation_speed)) + 1)
        {
            Debug.Log("Checking");
            yield return null;
        }
        yield return null;
        // The string-named Invoke adds one more second, and renaming inv_Complete would silently
        // break it.
        Invoke("inv_Complete", 1f);
    }
    void inv_Complete()
    {
        Debug.Log("inv_Complete");
        MainConroller.Instance.task_controller.CompleteMission();
    }
}
